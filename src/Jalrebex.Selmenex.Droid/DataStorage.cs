using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Jalrebex.Selmenex.DependancyInterfaces;

[assembly: Xamarin.Forms.Dependency(typeof(Jalrebex.Selmenex.Droid.DataStorage))]
namespace Jalrebex.Selmenex.Droid
{
    /// <summary>
    /// Copies each database installed with the app (its Assets folder) to the documents folder
    /// where no stored copy exists yet, so stored data survives restarts.
    /// </summary>
    public class DataStorage : IDataStorage
    {
        public Task UpdateStoredFromInstalled(IEnumerable<string> dbFileNames)
        {
            return Task.Run(() =>
            {
                var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                foreach (var name in dbFileNames)
                {
                    var stored = Path.Combine(documents, name);
                    if (!File.Exists(stored))
                    {
                        File.Copy(Path.Combine(AppContext.BaseDirectory, "Assets", name), stored);
                    }
                }
            });
        }
    }
}
