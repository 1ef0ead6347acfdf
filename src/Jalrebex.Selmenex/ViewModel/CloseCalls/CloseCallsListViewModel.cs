/*
 * Backs the list of locally held close calls: it loads them from the close-call controller, shows
 * how many are waiting to be submitted, and offers commands to add, delete and sync them.
 * Replacing MyCloseCalls re-evaluates the sync command, which is enabled only while the list has
 * at least one entry. Deleting goes through the controller and then reloads, so the list, the sync
 * message and the sync button all refresh together. Syncing asks for confirmation and then opens
 * SyncControl modally.
 */
using Jalrebex.Selmenex.AppCentreAnalytics;
using Jalrebex.Selmenex.Core.Constants;
using Jalrebex.Selmenex.Core.Controllers;
using Jalrebex.Selmenex.Domain.Sqlite;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Selmenex.View;
using Jalrebex.Selmenex.View.CloseCalls;
using Jalrebex.Selmenex.View.Feedback;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.CloseCalls;


public class CloseCallsListViewModel : BaseViewModel
{
    INavigation _navigation;
    List<CloseCall> _myCloseCallModels;
    public List<CloseCall> MyCloseCalls
    {
        get
        {
            return _myCloseCallModels;
        }

        set
        {
            _myCloseCallModels = value;
            OnPropertyChanged("MyCloseCalls");
            // Without this call, the sync button would keep the enabled state computed for the
            // previous list.
            SyncCloseCalls.ChangeCanExecute();
        }
    }

    string _closeCallSyncMessage;
    public string CloseCallSyncMessage
    {
        get
        {
            return _closeCallSyncMessage;
        }

        set
        {
            _closeCallSyncMessage = value;
            OnPropertyChanged("CloseCallSyncMessage");
        }
    }

    Command _deleteCloseCallCommand;
    public Command DeleteCloseCall
    {
        get
        {
            return _deleteCloseCallCommand ??
               (_deleteCloseCallCommand = new Command<CloseCall>(DeleteMyCloseCall));
        }
    }

    Command _addCloseCallCommand;
    public Command AddCloseCall
    {
        get
        {
            return _addCloseCallCommand ??
               (_addCloseCallCommand = new Command(CreateNewCloseCall));
        }
    }

    Command _syncCloseCallsCommand;
    public Command SyncCloseCalls
    {
        get
        {
            return _syncCloseCallsCommand ??
               (_syncCloseCallsCommand = new Command(SyncMyCloseCalls, CanSync));
        }
    }

    ICloseCallController _ccController;
    public CloseCallsListViewModel(INavigation nav)
    {
        Title = AppResources.TxtCloseCalls;
        _navigation = nav;
        // Starting with an empty list lets CanSync and PopulateSyncMessage read Count before the
        // first load.
        MyCloseCalls = new List<CloseCall>();
        _ccController = StartUp.ServiceProvider.GetService<ICloseCallController>();
    }
    /// <summary>
    /// A null result from the controller leaves the old list in place, but the sync message is
    /// rebuilt either way.
    /// </summary>
    public async System.Threading.Tasks.Task PopulateCloseCallList()
    {
        var cc = await _ccController.GetAll();

        if (cc != null)
        {
            MyCloseCalls = cc;
        }

        PopulateSyncMessage();
    }

    /// <summary>
    /// Relies on CloseCallDetail creating a CloseCallViewModel as its binding context, and hands
    /// that view model the chosen close call before pushing the page.
    /// </summary>
    public async void EditMyCloseCall(CloseCall item)
    {
        var ccd = new CloseCallDetail();
        (ccd.BindingContext as CloseCallViewModel).CloseCall = item;
        await _navigation.PushAsync(ccd);
    }

    void PopulateSyncMessage()
    {
        // With 3 close calls this joins TxtYouHave, 3 and TxtCloseCallsToSubmit with single
        // spaces.
        CloseCallSyncMessage = $"{AppResources.TxtYouHave} {MyCloseCalls.Count} {AppResources.TxtCloseCallsToSubmit}";
    }

    async void DeleteMyCloseCall(CloseCall item)
    {
        await _ccController.Delete(item);
        await PopulateCloseCallList();
    }

    /// <summary>
    /// Opens a detail page without assigning any close call to its view model.
    /// </summary>
    async void CreateNewCloseCall()
    {
        var ccd = new CloseCallDetail();
        await _navigation.PushAsync(ccd);
    }

    async void SyncMyCloseCalls()
    {
        string msgSubmit = AppResources.TxtReadyToSubmit;

        bool confirmed = await App.UserDialogs.ConfirmAsync(msgSubmit, AppResources.TxtConfirmation, AppResources.TxtYes, AppResources.TxtNo);

        if (confirmed)
        {
            // The click is tracked only after the user confirms.
            Events.Track(EventNameHelper.CloseCallSyncClicked);

            var syncPage = new SyncControl();
            NavigationPage navigationPage = new NavigationPage(syncPage);

            await _navigation.PushModalAsync(navigationPage);
        }
    }

    /// <summary>
    /// Read by the sync command each time ChangeCanExecute is raised from the MyCloseCalls setter.
    /// </summary>
    bool CanSync()
    {
        return MyCloseCalls.Count > 0;
    }
}
