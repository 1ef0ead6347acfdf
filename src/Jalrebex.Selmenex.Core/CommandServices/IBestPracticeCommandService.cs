/*
 * Write and table operations for best practices, feature images and feature LSR records, plus
 * three sqlite-net table queries. The queries are lazy AsyncTableQuery objects: nothing runs until
 * the caller awaits a method such as ToListAsync, and Where or OrderBy can be chained before that.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Sqlite;
using SQLite;

namespace Jalrebex.Selmenex.Core.CommandServices
{
    public interface IBestPracticeCommandService
    {
        Task AddBestPractice(BestPractice item);
        Task AddFeatureImage(FeatureImage item);
        Task CreateBestPracticeTable();
        Task CreateFeatureImageTable();
        Task DeleteBestPractice(BestPractice item);
        Task DeleteFeatureImage(FeatureImage item);
        Task DropBestPracticeTable();
        Task DropFeatureImageTable();
        AsyncTableQuery<BestPractice> BestPractices();
        Task UpdateBestPractice(BestPractice item);
        AsyncTableQuery<FeatureImage> FeatureImages();
        Task UpdateFeatureImage(FeatureImage item);
        AsyncTableQuery<FeatureLsr> FeatureLsrs();
        Task AddFeatureLsr(FeatureLsr item);
        Task DeleteFeatureLsr(FeatureLsr item);
        Task DropFeatureLsrTable();
        Task CreateFeatureLsrTable();
    }
}
