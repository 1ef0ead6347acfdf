/*
 * Backs the settings page. It lists stored vehicles, lets the user delete them or open the
 * add-vehicle page, edits the default division and project, and toggles two collapsible sections.
 * Vehicles are read from the DefaultVehicles config value as Base64 DataContract data, with "-1"
 * meaning none stored, and the division and project defaults use their own config keys. Configure
 * must run after construction: it loads vehicles, fills the division picker, subscribes to the
 * page's UpdateDefaults message, applies the stored defaults and collapses the vehicle section.
 * The remaining commands push other pages onto the parent's navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Domain.Dto;
using Jalrebex.Selmenex.Extensions;
using Jalrebex.Selmenex.View;
using Jalrebex.Portable.Shared;
using Microsoft.Extensions.DependencyInjection;
using Jalrebex.Selmenex.Core.Controllers;

namespace Jalrebex.Selmenex.ViewModel.Common;

public class SettingsViewModel : Jalrebex.Selmenex.Shared.Xamarin.ViewModel.ProjectBaseViewModel
{
    private List<VehicleItem> _vehicles;
    private string _selectedDivision;
    private List<string> _divisionOptions;
    private string _selectedProject;
    private List<string> _projectOptions;
    private string _defaultHeaderSource;
    private string _vehicleHeaderSource;
    private Settings _parent;
    private Command _deleteVehicleCommand;
    private Command _resetDefaultsCommand;
    private Command _addVehicleCommand;
    private Command _helpCommand;
    private Command _aboutCommand;
    private Command _profileCommand;
    private bool _isDefaultExpanded = true;
    private bool _isVehicleExpanded = true;
    private Command _vehicleHeaderTapCommand;
    private Command _defaultHeaderTapCommand;
    private readonly IConfigController _configController;

    #region Constructor
    /// <summary>
    /// Both section headers start with the expand-arrow icon, which matches the expanded flags'
    /// initial true values. ProjectOptions starts empty so SetUpProjects can clear it before any
    /// division is chosen.
    /// </summary>
    public SettingsViewModel(Settings parent)
    {
        _configController = StartUp.ServiceProvider.GetService<IConfigController>();
        _parent = parent;
        ProjectOptions = new List<string>();
        DefaultHeaderSource = "appbar_expandarrow.png";
        VehicleHeaderSource = "appbar_expandarrow.png";
    }

    #endregion

    #region Binding Properties

    public List<VehicleItem> Vehicles
    {
        get => _vehicles;
        set
        {
            if (_vehicles == value)
            {
                return;
            }
            _vehicles = value;
            OnPropertyChanged();
        }
    }

    public bool IsDefaultExpanded
    {
        get => _isDefaultExpanded;
        set
        {
            if (_isDefaultExpanded == value)
            {
                return;
            }
            _isDefaultExpanded = value;
            OnPropertyChanged();
        }
    }

    public bool IsVehicleExpanded
    {
        get => _isVehicleExpanded;
        set
        {
            if (_isVehicleExpanded == value)
            {
                return;
            }
            _isVehicleExpanded = value;
            OnPropertyChanged();
        }
    }

    public string SelectedDivision
    {
        get => _selectedDivision;
        set
        {
            _selectedDivision = value;
            OnPropertyChanged();
        }
    }

    public List<string> DivisionOptions
    {
        get => _divisionOptions;
        set
        {
            _divisionOptions = value;
            OnPropertyChanged();
        }
    }

    public string SelectedProject
    {
        get => _selectedProject;
        set
        {
            _selectedProject = value;
            OnPropertyChanged();
        }
    }

    public List<string> ProjectOptions
    {
        get => _projectOptions;
        set
        {
            _projectOptions = value;
            OnPropertyChanged();
        }
    }

    public string DefaultHeaderSource
    {
        get => _defaultHeaderSource;
        set
        {
            _defaultHeaderSource = value;
            OnPropertyChanged();
        }
    }

    public string VehicleHeaderSource
    {
        get => _vehicleHeaderSource;
        set
        {
            _vehicleHeaderSource = value;
            OnPropertyChanged();
        }
    }

    #endregion

    #region Binding Commands

    public Command DeleteVehicleCommand => _deleteVehicleCommand ?? (_deleteVehicleCommand = new Command<VehicleItem>(DeleteVehicle));

    public Command ResetDefaultsCommand => _resetDefaultsCommand ?? (_resetDefaultsCommand = new Command(ResetDefaults));

    public Command AddVehicleCommand => _addVehicleCommand ?? (_addVehicleCommand = new Command(GoToAddVehicle));

    public Command HelpCommand => _helpCommand ?? (_helpCommand = new Command(GoToHelp));

    public Command AboutCommand => _aboutCommand ?? (_aboutCommand = new Command(GoToAbout));

    public Command ProfileCommand => _profileCommand ?? (_profileCommand = new Command(GoToProfile));

    public Command VehicleHeaderTapCommand => _vehicleHeaderTapCommand ?? (_vehicleHeaderTapCommand = new Command(VehicleHeaderTap));

    public Command DefaultHeaderTapCommand => _defaultHeaderTapCommand ?? (_defaultHeaderTapCommand = new Command(DefaultHeaderTap));

    #endregion

    #region Configuration Methods

    public async Task Configure()
    {
        await GetVehicles();
        await SetUpComboBoxes();

        // An UpdateDefaults message from the Settings page only empties DivisionOptions.
        // SetUpComboBoxes refills it on the next Configure.
        MessagingCenter.Subscribe<Settings>(_parent, "UpdateDefaults", (sender) =>
        {
            ClearDivisions();
        });

        // The picker is filled a second time when the first attempt produced no divisions.
        if (DivisionOptions.Count == 0)
        {
            await SetUpComboBoxes();
        }

        // SetupDefaults is async void and is not awaited, so the stored division and project may
        // be applied after Configure returns.
        SetupDefaults();

        // With the flag at its initial true, this toggle collapses the vehicle section, so the
        // page opens with vehicles hidden.
        if (IsVehicleExpanded)
        {
            ShowHideVehicleContent();
        }
    }

    /// <summary>
    /// Rebuilds the project choices from the division whose Description equals the selected text. A
    /// blank selection leaves the list untouched, and an unmatched one leaves it cleared.
    /// </summary>
    public void SetUpProjects()
    {
        if (!string.IsNullOrWhiteSpace(SelectedDivision))
        {
            ProjectOptions.Clear();

            var sel = Divisions.FirstOrDefault(p => p.Description == SelectedDivision);
            if (sel != null)
            {
                ProjectOptions = sel.Projects.Select(p => p.Description).ToList();
            }
        }
    }

    /// <summary>
    /// The old division is read before the new one is written so that a change can be detected. For
    /// example, stored "Track" with selected "Rail Systems" also blanks the stored project, since
    /// projects are listed per division.
    /// </summary>
    public async void UpdateDivDefault()
    {
        var currentDiv = await _configController.GetValue(DbConstants.ConfigDb.DefaultDivision);
        await _configController.SetValue(DbConstants.ConfigDb.DefaultDivision, SelectedDivision);

        if (currentDiv != SelectedDivision)
        {
            await _configController.SetValue(DbConstants.ConfigDb.DefaultProject, string.Empty);
        }
    }

    public async void UpdateProjectDefault()
    {
        await _configController.SetValue(DbConstants.ConfigDb.DefaultProject, SelectedProject);
    }

    private async Task SetUpComboBoxes()
    {
        await GetDivisions();
        PopulateDivisionOptions();
    }

    private void PopulateDivisionOptions()
    {
        DivisionOptions = Divisions.Select(d => d.Description).ToList();
    }

    /// <summary>
    /// There are three outcomes. "-1" gives a new empty list, and data that decodes to at least one
    /// vehicle is shown. An empty string or undecodable data gives an empty list and resets the
    /// stored value to "-1".
    /// </summary>
    private async Task GetVehicles()
    {
        var vehicles = await _configController.GetValue(DbConstants.ConfigDb.DefaultVehicles);

        if (vehicles != "-1")
        {
            Vehicles = FromChildren(vehicles);

            if (Vehicles.Count == 0)
            {
                ResetConfig();
            }
        }
        else
        {
            Vehicles = new List<VehicleItem>();
        }

    }

    /// <summary>
    /// Decoding failures, from bad Base64 or bad serialized data, are reported to error tracking
    /// and produce an empty list rather than an exception.
    /// </summary>
    private static List<VehicleItem> FromChildren(string source)
    {
        var list = new List<VehicleItem>();
        if (source.Length > 0)
        {
            try
            {
                list = DataContract.DeserializeByteArray<List<VehicleItem>>(Convert.FromBase64String(source));
            }
            catch (Exception e)
            {
                Error.Track(e);
                return list;
            }
        }
        return list;
    }

    /// <summary>
    /// GetVehicles does not await this, so the write may complete later.
    /// </summary>
    private async void ResetConfig()
    {
        await _configController.SetValue(DbConstants.ConfigDb.DefaultVehicles, "-1");
    }

    private string ChildrenToDto()
    {
        if (Vehicles.Count > 0)
        {
            var source = Convert.ToBase64String(DataContract.SerializeByteArray(Vehicles));
            return source;
        }

        return string.Empty;
    }

    /// <summary>
    /// Removing the last vehicle saves an empty string. The reload that follows decodes it to an
    /// empty list, and ResetConfig then stores "-1".
    /// </summary>
    private async void DeleteVehicle(VehicleItem item)
    {
        Vehicles.Remove(item);
        await SaveToConfig(ChildrenToDto());

        App.UserDialogs.ToastMessage(Resx.AppResources.TxtVehicle + " " + item.VehicleReg + " " + Resx.AppResources.TxtRemoved, 2000);

        // Reloading assigns a new list to Vehicles, which raises the change notification that the
        // in-place Remove above does not.
        await GetVehicles();
    }

    /// <summary>
    /// Clears both stored defaults, the on-screen selections and the project choices, but keeps
    /// DivisionOptions.
    /// </summary>
    private async void ResetDefaults()
    {
        await _configController.SetValue(DbConstants.ConfigDb.DefaultDivision, string.Empty);
        await _configController.SetValue(DbConstants.ConfigDb.DefaultProject, string.Empty);
        SelectedDivision = string.Empty;
        SelectedProject = string.Empty;
        ProjectOptions = new List<string>();
    }

    private async void SetupDefaults()
    {
        var div = await _configController.GetValue(DbConstants.ConfigDb.DefaultDivision);
        var project = await _configController.GetValue(DbConstants.ConfigDb.DefaultProject);

        // A project default is applied only alongside a stored division. A division of "-1" means
        // none is stored and triggers ResetDefaults, which replaces the marker with empty strings.
        if (div != "-1")
        {
            SelectedDivision = div;
            if (project != "-1")
                SelectedProject = project;
        }
        else
        {
            ResetDefaults();
        }
    }

    private void ClearDivisions()
    {
        DivisionOptions.Clear();
    }

    private async void GoToAddVehicle()
    {
        var page = new AddVehicle();
        await _parent.Navigation.PushAsync(page);
    }

    private async void GoToHelp()
    {
        var page = new Help();
        await _parent.Navigation.PushAsync(page);
    }

    private async void GoToAbout()
    {
        var page = new About();
        await _parent.Navigation.PushAsync(page);
    }

    /// <summary>
    /// The placeholder page is always replaced: a blank profile email opens Profile, and any other
    /// value opens ThirdPartyProfile.
    /// </summary>
    private async void GoToProfile()
    {
        Page page = new Page();

        if (string.IsNullOrWhiteSpace(App.Profile.EmailAddress))
        {
            page = new Profile();
        }
        else
        {
            page = new ThirdPartyProfile();
        }

        await _parent.Navigation.PushAsync(page);
    }

    private void ShowHideDefaultContent()
    {
        // Collapsing sets the height to zero; expanding unsets it so the section sizes to its content.
        var sl = _parent.FindByName("slDefaultContent") as StackLayout;

        if (IsDefaultExpanded)
        {
            sl.HeightRequest = 0;
            IsDefaultExpanded = false;
            DefaultHeaderSource = "appbar_chevronright.png";
        }
        else
        {
            sl.HeightRequest = -1;
            IsDefaultExpanded = true;
            DefaultHeaderSource = "appbar_expandarrow.png";
        }
    }

    /// <summary>
    /// Works like ShowHideDefaultContent for the vehicle section. Collapsing sets height 0 and the
    /// right chevron, and expanding sets height -1 and the expand arrow.
    /// </summary>
    private void ShowHideVehicleContent()
    {
        var sl = _parent.FindByName("slVehicleContent") as StackLayout;

        if (IsVehicleExpanded)
        {
            sl.HeightRequest = 0;
            IsVehicleExpanded = false;
            VehicleHeaderSource = "appbar_chevronright.png";
        }
        else
        {
            sl.HeightRequest = -1;
            IsVehicleExpanded = true;
            VehicleHeaderSource = "appbar_expandarrow.png";
        }
    }

    /// <summary>
    /// An open default section is collapsed before the vehicle section toggles, so opening one
    /// section closes the other. DefaultHeaderTap does the reverse.
    /// </summary>
    private void VehicleHeaderTap()
    {
        if (IsDefaultExpanded)
        {
            ShowHideDefaultContent();
        }

        ShowHideVehicleContent();
    }

    private void DefaultHeaderTap()
    {
        if (IsVehicleExpanded)
        {
            ShowHideVehicleContent();
        }

        ShowHideDefaultContent();
    }

    /// <summary>
    /// Unlike the add-vehicle screen, this also writes an empty string, which is how deleting the
    /// last vehicle clears the stored list.
    /// </summary>
    private async Task SaveToConfig(string source)
    {
        await _configController.SetValue(DbConstants.ConfigDb.DefaultVehicles, source);
    }

    #endregion

}
