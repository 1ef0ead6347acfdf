/*
 * Builds a fixed list of four division entries in the constructor, plus a grouped copy for a
 * grouped list view. The items are sorted by Header, grouped by each item's NameSort key and
 * wrapped in Grouping objects, and IsInitialized is then set to false.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Jalrebex.Selmenex.Helpers;
using Jalrebex.Selmenex.Model;

namespace Jalrebex.Selmenex.ViewModel.Divisions;

public class DivisionsListViewModel : BaseViewModel
{
    private ObservableCollection<DivisionItem> divisionitem;

    /// <summary>
    /// The two "Rail Services" entries share a header and differ only in description.
    /// </summary>
    public DivisionsListViewModel()
    {
        Title = "Divisions";
        Divisions = new ObservableCollection<DivisionItem>();

        Divisions.Add(new DivisionItem
        {
            Header = "Rail Services",
            Description = "Freight: Full range of services supported with a 24/7 Operations control centre. We have a dedicated freight team who have extensive frieght experience and a detailed knowledge of the freight market.",
            ImageUrl = "/Images/LSR_drugsalcohol_80x80.png"
        });

        Divisions.Add(new DivisionItem
        {
            Header = "Rail Services",
            Description = "Plant Fleet: We now have the largest and most advanced fleet of modern on-track plant in Europe. All machines have the flexibility to work on all types of S& C layouts in the UK, including modular designs and plain line track.",
            ImageUrl = "/Images/LSR_drugsalcohol_80x80.png"
        });

        Divisions.Add(new DivisionItem
        {
            Header = "Rail Systems",
            Description = "Bringing together our existing Engineering and Projects Businesses, providing fully integrated Design & BUild services to our industry. High quality Design & Build capability in the Signalling & Telecoms and Electrification & Light Rail markets.",
            ImageUrl = "/Images/LSR_drugsalcohol_80x80.png"
        });

        Divisions.Add(new DivisionItem
        {
            Header = "Track",
            Description = "Track is all about speed and quality - reconcilling the demands of minimising 'possesion' time with track laying to the highest standards of accuracy. With meticulous planning, strong site management and investment we've become UK's largest renewals contractor.",
            ImageUrl = "/Images/LSR_testearths_80x80.png"
        });

        // LINQ GroupBy keeps groups in order of first appearance, so the groups follow the Header
        // sort. With Headers "Rail Services", "Rail Services", "Rail Systems" and "Track", the
        // sort leaves the insertion order unchanged.
        var divisionsGrouped = Divisions.OrderBy(p => p.Header).GroupBy(p => p.NameSort).Select(divisionGroup => new Grouping<string, DivisionItem>(divisionGroup.Key, divisionGroup));
        DivisionsGrouped = new ObservableCollection<Grouping<string, DivisionItem>>(divisionsGrouped);
        IsInitialized = false;
    }

    public ObservableCollection<DivisionItem> Divisions
    {
        get => divisionitem;
        set
        {
            divisionitem = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// This is set once from a snapshot of Divisions. Adding to or replacing Divisions later does
    /// not regroup, and setting this property raises no change notification.
    /// </summary>
    public ObservableCollection<Grouping<string, DivisionItem>> DivisionsGrouped { get; set; }

}
