/*
 * Unit tests of the lower layers without the UI. They cover config storage, organisation and
 * behaviour lookups over an in-memory application document, a string-to-int extension, and
 * SQLite-backed safety exchange and vehicle inspection controllers. Each database test gets a
 * fresh file in its own temp folder through NewDb and calls ClearDown before use. The document
 * tests each build the same fixed document through Document. Controllers are wired by hand from
 * command and query services over one connection, so reads see writes made through the commands.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Jalrebex.Application.Document;
using Jalrebex.Selmenex.CommandServices;
using Jalrebex.Selmenex.ConnectionServices;
using Jalrebex.Selmenex.Controllers;
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Domain;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.QueryServices;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Selmenex.Tests
{
    public class LowerLayerTests
    {
        /// <summary>
        /// A new GUID-named folder on every call keeps tests from sharing a database file.
        /// </summary>
        private static string NewDb() =>
            Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "selmenex-" + Guid.NewGuid())).FullName, "test.db");

        /// <summary>
        /// Reads the arguments in pairs of id then description; an odd count would index past the
        /// end and throw.
        /// </summary>
        private static EntitiesNamedDto Entity(string name, params string[] idAndDescription)
        {
            var e = new EntitiesNamedDto { Name = name };
            for (var i = 0; i < idAndDescription.Length; i += 2)
                e.Items.Add(new DescribedEntityDto { Identity = idAndDescription[i], Description = idAndDescription[i + 1] });
            return e;
        }

        /// <summary>
        /// Reads the arguments in triples of relationship id, left id and right id.
        /// </summary>
        private static EntityRelationshipNameDto Relationship(string name, params string[] idLeftRight)
        {
            var r = new EntityRelationshipNameDto { Name = name };
            for (var i = 0; i < idLeftRight.Length; i += 3)
                r.Items.Add(new EntityRelationshipDto { Identity = idLeftRight[i], LeftIdentity = idLeftRight[i + 1], RightIdentity = idLeftRight[i + 2] });
            return r;
        }

        /// <summary>
        /// Company 1 owns divisions 10 and 20, and company 2 owns 30. Division 10 owns projects 100
        /// and 101, and division 20 owns 200. Behaviour type x has a non-numeric id, and header 8
        /// links only to item 70, through relationship 902.
        /// </summary>
        private static ApplicationDocumentConnection Document()
        {
            var doc = new ApplicationDocumentDto();
            doc.Entities.Add(Entity("company", "1", "Jalrebex Rail UK", "2", "Other Co"));
            doc.Entities.Add(Entity("division", "10", "North", "20", "South", "30", "Abroad"));
            doc.Entities.Add(Entity("project", "100", "Depot", "101", "Bridge", "200", "Tunnel"));
            doc.Entities.Add(Entity("behaviourtype", "1", "Positive", "x", "Unreadable"));
            doc.Entities.Add(Entity("lsritem", "5", "Permit to work"));
            doc.Entities.Add(Entity("safetybehaviourheader", "7", "PPE", "8", "Housekeeping"));
            doc.Entities.Add(Entity("safetybehaviouritem", "70", "Gloves", "71", "Hard hat"));
            doc.Relationships.Add(Relationship("company->division", "a", "1", "10", "b", "1", "20", "c", "2", "30"));
            doc.Relationships.Add(Relationship("division->project", "d", "10", "100", "e", "10", "101", "f", "20", "200"));
            doc.Relationships.Add(Relationship("safetybehaviourheader->safetybehaviouritem", "900", "7", "70", "901", "7", "71", "902", "8", "70"));
            var container = new DataContainer(new Jalrebex.Selmenex.Domain.Structures.Profile());
            // The connection is built on the container before the document is set; the tests rely
            // on reads going through the container afterwards.
            var connection = new ApplicationDocumentConnection(container);
            container.ApplicationDocument = doc;
            return connection;
        }

        [Fact]
        public async Task MissingConfigValueReadsMinusOneAndSetReplacesIt()
        {
            var connection = new ConfigConnection("Config", NewDb());
            var controller = new ConfigController(new ConfigCommandService(connection), new ConfigQueryService(connection));
            await controller.ClearDown();

            // A missing key reads as the string -1, not null.
            Assert.Equal("-1", await controller.GetValue("lang"));
            await controller.SetValue("lang", "fr-FR");
            Assert.Equal("fr-FR", await controller.GetValue("lang"));
            await controller.SetValue("lang", "de-DE");
            Assert.Equal("de-DE", await controller.GetValue("lang"));
            // Setting the same key twice leaves one row, so SetValue replaces rather than adds.
            Assert.Single(await controller.GetAll());
        }

        [Fact]
        public void DivisionsOfACompanyComeWithTheirProjects()
        {
            var doc = Document();
            var controller = new OrganizationalController(new OrganizationalQueryService(
                new CompanyQueryService(doc), new DivisionQueryService(doc), new ProjectQueryService(doc)));

            var company = controller.CompanyFromDescription("Jalrebex Rail UK");
            var divisions = controller.GetDivisions(company.Identity).ToList();

            // Only company 1's divisions come back, in document order, with project ids parsed
            // from the string identities.
            Assert.Equal(new[] { "North", "South" }, divisions.Select(d => d.Description));
            Assert.Equal(new[] { 100, 101 }, divisions[0].Projects.Select(p => p.Id));
            Assert.Equal(200, divisions[1].Projects.Single().Id);
            // An unknown company id throws ArgumentException. ToList forces the enumeration, so an
            // exception raised lazily still happens inside the lambda.
            Assert.Throws<ArgumentException>(() => controller.GetDivisions("99").ToList());
        }

        [Fact]
        public void BehaviourTypesRulesAndHeadersReadFromTheDocument()
        {
            var doc = Document();
            var headers = new SafetyBehaviourHeaderQueryService(doc);
            var items = new SafetyBehaviourItemQueryService(doc);
            var controller = new SafetyBehaviourController(new SafetyBehaviourConfigurationQueryService(doc, headers, items),
                headers, items, new LifeSavingRulesQueryService(doc), new BehaviourTypeQueryService(doc));

            // The non-numeric x id comes back as -1.
            Assert.Equal(new[] { 1, -1 }, controller.GetBehaviourTypes().Select(t => t.Id));
            var rule = controller.GetLifeSavingRules().Single();
            // The rule's ConfigId equals its own id, 5.
            Assert.Equal((5, 5, "Permit to work"), (rule.Id, rule.ConfigId, rule.Description));

            var built = controller.GetSafetyBehaviourHeaders().ToList();
            // Header 7 gets config id 0, while its items take 900 and 901 from the relationships.
            // Header 8 takes 902 and ends up with no items.
            Assert.Equal(0, built[0].ConfigId);
            Assert.Equal(new[] { (70, 900), (71, 901) }, built[0].Items.Select(i => (i.Id, i.ConfigId)));
            Assert.Equal(902, built[1].ConfigId);
            Assert.Empty(built[1].Items);
        }

        [Fact]
        public void ToIntFallsBackToTheDefault()
        {
            Assert.Equal(12, "12".ToInt());
            // Text that does not parse falls back to the default, which is 0 when none is given.
            Assert.Equal(0, "x".ToInt());
            // Null also falls back, here to the given -1.
            Assert.Equal(-1, ((string)null).ToInt(-1));
        }

        /// <summary>
        /// Builds a controller on a fresh database and clears it down before returning.
        /// </summary>
        private static async Task<SafetyExchangeController> SafetyExchanges()
        {
            var connection = new SafetyExchangeConnection("SafetyExchange", NewDb());
            var controller = new SafetyExchangeController(new SafetyExchangeCommandService(connection), new SafetyExchangeQueryService(connection), NullLogger.Instance);
            await controller.ClearDown();
            return controller;
        }

        [Fact]
        public async Task SafetyExchangeAddReadDeleteRemovesItsBehaviours()
        {
            var controller = await SafetyExchanges();
            var exchange = new SafetyExchange { Location = "Depot", Status = "a" };
            // Add fills SafetyExchangeId, which the behaviour then uses as its parent.
            await controller.Add(exchange);
            await controller.Add(new SafetyExchangeBehaviour { SafetyExchangeId = exchange.SafetyExchangeId, HeaderId = 7 });

            Assert.Equal("Depot", (await controller.GetById(exchange.SafetyExchangeId)).Location);
            Assert.Single(await controller.GetAllToAdd());

            // Deleting the exchange must also remove the behaviours stored under its id.
            await controller.Delete(exchange);
            Assert.Empty(await controller.GetAll());
            Assert.Empty(await controller.GetSafetyExchangeBehavioursById(exchange.SafetyExchangeId));
        }

        [Fact]
        public async Task SafetyExchangeBehavioursFilterByType()
        {
            var controller = await SafetyExchanges();
            await controller.Add(new SafetyExchangeBehaviour { SafetyExchangeId = 1, BehaviourTypeId = 1, HeaderId = 7 });
            await controller.Add(new SafetyExchangeBehaviour { SafetyExchangeId = 1, BehaviourTypeId = 2, HeaderId = 8 });

            // Only the behaviour of type 2 is returned, identified by its header 8.
            Assert.Equal(8, (await controller.GetSafetyExchangeBehavioursByIdAndTypeId(1, 2)).Single().HeaderId);
        }

        [Fact]
        public async Task AFailedBehaviourUpdateReachesTheCaller()
        {
            var connection = new SafetyExchangeConnection("SafetyExchange", NewDb());
            var commands = new SafetyExchangeCommandService(connection);
            var controller = new SafetyExchangeController(commands, new SafetyExchangeQueryService(connection), NullLogger.Instance);
            await controller.ClearDown();
            var behaviour = new SafetyExchangeBehaviour { SafetyExchangeId = 1, HeaderId = 7 };
            await controller.Add(behaviour);
            // Dropping the behaviour table after the insert makes the update fail. The test
            // requires the controller to pass that error on to the caller.
            await commands.DropSafetyExchangeBehaviourTable();

            await Assert.ThrowsAnyAsync<Exception>(() => controller.Update(behaviour));
        }

        [Fact]
        public async Task VehicleInspectionDeleteRemovesItsAnswers()
        {
            var connection = new VehicleInspectionConnection("VehicleInspection", NewDb());
            var query = new VehicleInspectionQueryService(connection);
            var controller = new VehicleInspectionController(new VehicleInspectionCommandService(connection), query);
            await controller.ClearDown();
            var inspection = new VehicleInspection { VehicleReg = "AB12 CDE" };
            await controller.Add(inspection);
            await controller.Add(new VehicleInspectionAnswer { VehicleInspectionId = inspection.VehicleInspectionId });

            // An added inspection counts as outstanding. After Delete none remain, and its answers
            // are gone too.
            Assert.True(await controller.HasOutstandingChangesAsync());
            Assert.Single(await controller.GetAnswersById(inspection.VehicleInspectionId));

            await controller.Delete(inspection);
            Assert.False(await controller.HasOutstandingChangesAsync());
            Assert.Empty(await controller.GetAnswersById(inspection.VehicleInspectionId));
        }
    }
}
