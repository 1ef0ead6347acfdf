/*
 * Builds the side-menu entries in display order, choosing which ones appear from the stored
 * default company and default language. The constructor runs one background task that first reads
 * the language twice through the two language helpers, then reads the company inside the branch,
 * and adds entries as it goes. The constructor blocks on that task with Wait, so the list is
 * complete when construction returns. Any failure inside the task reaches the caller wrapped in an
 * AggregateException. Each helper resolves IConfigController from the service provider on its own.
 */
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Domain.Model;
using Jalrebex.Selmenex.Pages.Home;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View;
using Jalrebex.Selmenex.View.BestPractice;
using Jalrebex.Selmenex.View.CloseCalls;
using Jalrebex.Selmenex.View.DustAssessment;
using Jalrebex.Selmenex.View.Innovations;
using Jalrebex.Selmenex.View.LifeSavingRules;
using Jalrebex.Selmenex.View.SafetyBrief;
using Jalrebex.Selmenex.View.SafetyConversation;
using Jalrebex.Selmenex.View.SafetyExchange;
using Jalrebex.Selmenex.View.SafetyInspections;
using Jalrebex.Selmenex.View.StarterBrief;
using Jalrebex.Selmenex.View.VehicleInspections;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Root
{
    /// <summary>
    /// Side-menu entries, filtered by the configured default company and language.
    /// </summary>
    public class MenuListData : List<MenuItem>
    {
        
        /// <summary>
        /// MenuListView builds one of these when it is created and again on every refresh, so each
        /// of those pays for three configuration reads.
        /// </summary>
        public MenuListData()
        {
            // The false start values are overwritten by the first two awaits, before any branch
            // reads them.
            bool dutch = false;
            bool roOrAr = false;


            // The list is filled on a background task that the constructor waits for, so it is
            // complete before the owner binds to it.
            Task.Run(async () =>
            {
                dutch = await IsDutchLang();
                // Reads the same language key again through a separate helper, so one language is
                // tested against two sets of codes.
                roOrAr = await IsRomanianOrArabicLang();

                // The order of the Add calls is the menu order. For example, a company that is
                // neither default nor France with language "ro-RO" gives nine entries: Dashboard,
                // Close Calls, Safety Conversations, Life Saving Rules, Dust, Vehicle Inspections,
                // Best Practices, Innovations and Settings.
                Add(new MenuItem { SystemTitle = MenuConfigItems.Dashboard, Title = AppResources.TxtDashboard, IconSource = "menuicon_home.png", TargetType = typeof(DashboardView) });
                Add(new MenuItem { SystemTitle = MenuConfigItems.CloseCalls, Title = AppResources.TxtCloseCalls, IconSource = "menuicon_cc.png", TargetType = typeof(CloseCallsListView) });
                
                // The default company and France get exchanges, safety briefs and starter briefs;
                // every other company gets safety conversations instead.
                if (await IsDefaultCompanyUkorFrance())
                {
                    // With the default company and "en-GB" this branch gives twelve entries in
                    // total. Dutch drops both inspections, which leaves ten.
                    Add(new MenuItem { SystemTitle = MenuConfigItems.SafetyExchanges, Title = AppResources.TxtSafetyExchanges, IconSource = "menuicon_sc.png", TargetType = typeof(SafetyExchangesListView) });
                    Add(new MenuItem { SystemTitle = MenuConfigItems.SafetyBriefs, Title = AppResources.TxtSafetyBriefs, IconSource = "menuicon_safetybrief.png", TargetType = typeof(SafetyBriefListView) });
                    Add(new MenuItem { SystemTitle = MenuConfigItems.StarterBriefs, Title = AppResources.TxtStarterBriefs, IconSource = "menuicon_starterbrief.png", TargetType = typeof(StarterBriefListView) });
                }
                else
                {
                    // This reuses the safety-exchange icon file, so the two variants look the same
                    // in the menu.
                    Add(new MenuItem { SystemTitle = MenuConfigItems.SafetyConversations, Title = AppResources.TxtSafetyConversations, IconSource = "menuicon_sc.png", TargetType = typeof(SafetyConversationsListView) });
                }

                Add(new MenuItem { SystemTitle = MenuConfigItems.LifesavingRules, Title = AppResources.TxtLifeSavingRules, IconSource = "menuicon_lsr.png", TargetType = typeof(LifeSavingRulesListView) });
                Add(new MenuItem { SystemTitle = MenuConfigItems.DustAssessments, Title = AppResources.TxtDust, IconSource = "menuicon_da.png", TargetType = typeof(DustAssessmentListView) });
                
                // Dutch hides both inspection entries; Romanian and Arabic hide only safety
                // inspections.
                if (!dutch)
                {
                    if (!roOrAr)
                    {
                        // This is reached only when the language is neither Dutch nor Romanian nor
                        // Arabic.
                        Add(new MenuItem { SystemTitle = MenuConfigItems.SafetyInspections, Title = AppResources.TxtSafetyInspections, IconSource = "menuicon_si.png", TargetType = typeof(SafetyInspectionListView) });
                    }
                    Add(new MenuItem { SystemTitle = MenuConfigItems.VehicleInspections, Title = AppResources.TxtVehicleInspections, IconSource = "menuicon_vi.png", TargetType = typeof(VehicleInspectionListView) });
                }

                Add(new MenuItem { SystemTitle = MenuConfigItems.BestPractices, Title = AppResources.TxtBestPractices, IconSource = "menuicon_bp.png", TargetType = typeof(BestPracticeListView) });
                Add(new MenuItem { SystemTitle = MenuConfigItems.Innovations, Title = AppResources.TxtInnovationIdea, IconSource = "menuicon_in.png", TargetType = typeof(InnovationsListView) });
                // The Profile system title opens the Settings view. RootPage.NavigateTo also sets
                // this target when a Title equals the Profile key.
                Add(new MenuItem { SystemTitle = MenuConfigItems.Profile, Title = AppResources.TxtSettings, IconSource = "menuicon_settings.png", TargetType = typeof(View.Settings) });
            }).Wait();
        }

        /// <summary>
        /// Compares the stored default language code exactly, so a different case or a neutral code
        /// like "nl" does not match.
        /// </summary>
        private async Task<bool> IsDutchLang()
        {
            var configController = StartUp.ServiceProvider.GetService<IConfigController>();
            var lcid = await configController.GetValue(DbConstants.ConfigDb.DefaultLanguage);

            // A null or missing language value fails this comparison and gives false.
            if (lcid == "nl-NL")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private async Task<bool> IsRomanianOrArabicLang()
        {
            var configController = StartUp.ServiceProvider.GetService<IConfigController>();
            var lcid = await configController.GetValue(DbConstants.ConfigDb.DefaultLanguage);

            // The match is exact and ordinal, so "ar-SA" or "ro" do not hide safety inspections.
            if (lcid == "ro-RO" || lcid == "ar-EG")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private async Task<bool> IsDefaultCompanyUkorFrance()
        {
            var configController = StartUp.ServiceProvider.GetService<IConfigController>();
            var defaultCompany = await configController.GetValue(DbConstants.ConfigDb.DefaultCompany);
            // The branch returns true when the stored company equals either constant, and false
            // for anything else, including null.
            if (defaultCompany == DbConstants.Defaults.Company || defaultCompany == DbConstants.Defaults.France) return true;
            else return false;
        }
    }
}
