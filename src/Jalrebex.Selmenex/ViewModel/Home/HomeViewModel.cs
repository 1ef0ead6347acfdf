/*
 * Builds the fixed main-menu list for the navigation page. The constructor sets a literal title
 * and fills an ObservableCollection with MenuItem entries, each pairing a display title with a
 * MenuType value. Nothing changes the list after construction, so the menu's content and order are
 * exactly the sequence of Add calls below.
 */
using System.Collections.ObjectModel;

using Jalrebex.Selmenex.Model;

namespace Jalrebex.Selmenex.ViewModel.Home
    {
    public class HomeViewModel : BaseViewModel
        {
        //we dont want to person to DO anything
        //other than select a menu option
        #region Constructors

        public HomeViewModel()
            {
            //menus
            Title = "The Jalrebex Way";

            //pages to show in the menu
            MenuItems = new ObservableCollection<Jalrebex.Selmenex.Model.MenuItem>();

            // Display order follows the order of these Add calls; each Id is set by hand rather
            // than derived from position.
            MenuItems.Add(
                new Jalrebex.Selmenex.Model.MenuItem
                    {
                    Id = 0,
                    Title = "Dashboard",
                    MenuType = MenuType.Dashboard,
                    });

            MenuItems.Add(
                new Jalrebex.Selmenex.Model.MenuItem
                    {
                    Id = 1,
                    Title = "Life Saving Rules",
                    MenuType = MenuType.LifeSavingRules,
                    });

            MenuItems.Add(
                 new Jalrebex.Selmenex.Model.MenuItem
                     {
                     Id = 2,
                     Title = "5E's",
                     MenuType = MenuType.Eeeee,
                     });

            MenuItems.Add(
              new Jalrebex.Selmenex.Model.MenuItem
                  {
                  Id = 3,
                  Title = "Close Calls",
                  MenuType = MenuType.CloseCall,
                  });

            MenuItems.Add(
                new Jalrebex.Selmenex.Model.MenuItem
                    {
                    Id = 4,
                    Title = "Lone Worker",
                    MenuType = MenuType.LoneWorker,
                    });

            // Dust Assessment is sixth in display order but carries Id 7. The About and Settings
            // entries after it keep Ids 5 and 6, so from here on list position and Id no longer
            // line up.
            MenuItems.Add(
	            new Jalrebex.Selmenex.Model.MenuItem
		            {
		            Id = 7,
		            Title = "Dust Assessment",
		            MenuType = MenuType.DustAssessment,
		            });
            
            // About has Id 5 but is shown seventh, after Dust Assessment.
            MenuItems.Add(
                new Jalrebex.Selmenex.Model.MenuItem
                    {
                    Id = 5,
                    Title = "About",
                    MenuType = MenuType.About,
                    });

            MenuItems.Add(
                new Jalrebex.Selmenex.Model.MenuItem
                    {
                    Id = 6,
                    Title = "Settings",
                    MenuType = MenuType.Settings,
                    });

			MenuItems.Add(
				new Jalrebex.Selmenex.Model.MenuItem
					{
					Id = 6,
					Title = "Divisions",
					MenuType = MenuType.Divisions,
					});
			}

        #endregion

        #region public properities
        /// <summary>
        /// Auto-property with no change notification: assigning a new collection does not update
        /// bindings. Adding or removing items on the existing collection does, because
        /// ObservableCollection raises its own events.
        /// </summary>
        public ObservableCollection<MenuItem> MenuItems
            {
            get;
            set;
            }
        #endregion
        }
    }
