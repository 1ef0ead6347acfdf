/*
 * Supplies a page with five fixed items in two forms: a flat collection that raises a change
 * notice when it is replaced, and a grouped collection built once from it in the constructor.
 * Replacing ECollection later leaves ECollectionGrouped as it was.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Jalrebex.Selmenex.Helpers;
using Jalrebex.Selmenex.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Jalrebex.Selmenex.ViewModel.Es
{
    public class EListViewModel : BaseViewModel
    {
        private ObservableCollection<EsItem> es;

        public ObservableCollection<EsItem> ECollection
        {
            get { return es; }
            set
            {
                es = value;
                OnPropertyChanged("ECollection");
            }
        }

        /// <summary>
        /// This property has no change notice, so a new value assigned after binding is not
        /// reported to the view.
        /// </summary>
        public ObservableCollection<Grouping<string, EsItem>> ECollectionGrouped { get; set; }

        public EListViewModel()
        {
            Title = "The 5E's";
            Icon = "Icon.png"; 

            ECollection = new ObservableCollection<EsItem>()
            {
                new EsItem() {Header = "Energy", Description = "Get Up and Go Attitude", ImageUrl = "Icon.png"},
                new EsItem() {Header = "Energise", Description = "Lead, Manage & Inspire", ImageUrl = "Icon.png"},
                new EsItem() {Header = "Edge", Description = "Make Smart Decisions", ImageUrl = "Icon.png"},
                new EsItem() {Header = "Execute", Description = "Make Things Happen", ImageUrl = "Icon.png"},
                new EsItem() {Header = "Engage", Description = "Stay Close to Your Customer", ImageUrl = "Icon.png"}
            };

            // Items are sorted by Header before grouping, so they stay in alphabetical order
            // within each group. The group key comes from each item's NameSort.
            var sorted = from e in ECollection
                orderby e.Header
                group e by e.NameSort into eGroup
                select new Grouping<string, EsItem>(eGroup.Key, eGroup);

            ECollectionGrouped = new ObservableCollection<Grouping<string, EsItem>>(sorted);

            IsInitialized = false;
        }

   

    }
}
