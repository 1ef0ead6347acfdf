/*
 * Lets the user add a vehicle registration to a stored list and save it back to configuration.
 * Configure clears the personal flag and loads the list. The DefaultVehicles config value holds
 * Base64 text of a DataContract-serialized List<VehicleItem>, and a value of "-1" yields an empty
 * list. SaveCommand runs Save, which checks that a registration was entered and appends a
 * normalized VehicleItem. It then re-encodes the whole list, writes it back, records an analytics
 * event, shows a confirmation alert and pops the parent page.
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

public class AddVehicleViewModel : Jalrebex.Selmenex.Shared.Xamarin.ViewModel.ProjectBaseViewModel
{
    private string _vehicleReg;
    private bool _isPersonalVehicle;
    private List<VehicleItem> _vehicles;
    private Command _saveCommand;
    private readonly AddVehicle _parent;
    private readonly IConfigController _configController;

    #region Constructor
    /// <summary>
    /// The service provider supplies the config controller. The vehicle list stays null until
    /// Configure has run, so Configure must complete before SaveCommand is used.
    /// </summary>
    public AddVehicleViewModel(AddVehicle parent)
    {
        _configController = StartUp.ServiceProvider.GetService<IConfigController>();
        Vehicles = _vehicles;
        VehicleReg = _vehicleReg;
        IsPersonalVehicle = _isPersonalVehicle;
        _parent = parent;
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

    public string VehicleReg
    {
        get => _vehicleReg;
        set
        {
            if (_vehicleReg == value)
            {
                return;
            }
            _vehicleReg = value;
            OnPropertyChanged();
        }
    }

    public bool IsPersonalVehicle
    {
        get => _isPersonalVehicle;
        set
        {
            if (_isPersonalVehicle == value)
            {
                return;
            }
            _isPersonalVehicle = value;
            OnPropertyChanged();
        }
    }

    #endregion

    #region Binding Commands
    public Command SaveCommand => _saveCommand ?? (_saveCommand = new Command(Save));

    /// <summary>
    /// The page is popped only after the confirmation alert's task completes, and the pop is posted
    /// to the main thread. An invalid form shows the mandatory-field alert and leaves the user on
    /// the page.
    /// </summary>
    private async void Save(object obj)
    {
        if (IsFormValid())
        {
            await SaveVehicle();
            Events.Track(EventNameHelper.DefaultVehicleAdded);
            await App.UserDialogs.AlertAsync(Resx.AppResources.TxtVehicleAddedSuccessfully);
            Device.BeginInvokeOnMainThread(async () =>
            {
                await _parent.Navigation.PopAsync();
            });
        }
        else
        {
            await App.UserDialogs.AlertAsync(Resx.AppResources.TxtMandatory);
        }
    }
    #endregion

    #region Private Methods

    private async Task SaveVehicle()
    {
        // Example: " ab 12 cde" becomes "AB12CDE". Only space characters are removed, not tabs.
        string strippedPlate = VehicleReg.ToUpper().Trim().Replace(" ", "");
        VehicleItem vehicle = new VehicleItem { VehicleReg = strippedPlate, IsPersonalVehicle = IsPersonalVehicle };
        _vehicles.Add(vehicle);
        await SaveToConfig(ChildrenToDto());
    }

    private bool IsFormValid()
    {
        return !string.IsNullOrWhiteSpace(VehicleReg);
    }

    #endregion

    #region Configuration Methods

    public async Task Configure()
    {
        IsPersonalVehicle = false;
        await GetVehicles();
    }

    private async Task GetVehicles()
    {
        _vehicles = new List<VehicleItem>();

        var vehicles = await _configController.GetValue(DbConstants.ConfigDb.DefaultVehicles);
        // Any other stored value is decoded, while a stored "-1" keeps the empty list created
        // above.
        if (vehicles != "-1")
        {
            _vehicles = FromChildren(vehicles);
        }
    }

    /// <summary>
    /// A non-empty string is Base64-decoded and then deserialized with DataContract. An empty
    /// string returns a new empty list.
    /// </summary>
    public static List<VehicleItem> FromChildren(string source)
    {
        if (source.Any())
        {
            return DataContract.DeserializeByteArray<List<VehicleItem>>(Convert.FromBase64String(source));
        }
        return new List<VehicleItem>();
    }

    public async Task SaveToConfig(string source)
    {
        if (source.Any())
        {
            await _configController.SetValue(DbConstants.ConfigDb.DefaultVehicles, source);
        }
    }

    public string ChildrenToDto()
    {
        // An empty list yields an empty string, which SaveToConfig skips, so the stored value is
        // left unchanged.
        if (_vehicles.Any())
        {
            var source = Convert.ToBase64String(DataContract.SerializeByteArray(_vehicles));
            return source;
        }

        return string.Empty;
    }

    #endregion
}
