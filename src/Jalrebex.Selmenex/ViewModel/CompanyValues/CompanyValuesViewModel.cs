/*
 * Holds an outer class whose only member is an empty constructor. Its nested list view model
 * titles itself "Company Values" and seeds its observable collection with one hard-coded entry.
 */
using System.Collections.ObjectModel;
using Jalrebex.Selmenex.Model;

namespace Jalrebex.Selmenex.ViewModel.CompanyValues;

public class CompanyValuesViewModel
{
    public CompanyValuesViewModel()
    {

    }

    //
    // ViewModel for a List of Company Values
    //
    public class CompanyValueListViewModel : BaseViewModel
    {
        private ObservableCollection<CompanyValue> _values;

        public CompanyValueListViewModel()
        {
            Title = "Company Values";
            Icon = "Icon.png";

            CompanyValues = new ObservableCollection<CompanyValue>();

            // Adding to the collection relies on ObservableCollection's own change events. Only
            // replacing the whole CompanyValues property raises OnPropertyChanged.
            CompanyValues.Add(new CompanyValue
            {
                Header = "Quality",
                Description = "Something something ",
                ImageUrl = "Icon.png"
            });

            IsInitialized = false;
        }

        //
        // Our list is wrapping our model and exposes an observable for display binding
        //
        public ObservableCollection<CompanyValue> CompanyValues
        {
            get => _values;
            set
            {
                _values = value;
                OnPropertyChanged();
            }
        }
    }
}
