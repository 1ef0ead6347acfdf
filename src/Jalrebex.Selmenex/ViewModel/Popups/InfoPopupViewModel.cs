/*
 * Builds a read-only list of display items for an information popup, from the safety behaviour
 * headers and their items, once in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Jalrebex.Selmenex.Core.Controllers;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel.Popups
{
    public class InfoPopupViewModel : BaseViewModel
    {
        public InfoPopupViewModel()
        {
            // Every header gets the same OrangeRed colour. The items are anonymous objects, so
            // bindings can reach their members only by name.
            InfoHeaders = StartUp.ServiceProvider.GetService<ISafetyBehaviourController>().GetSafetyBehaviourHeaders()
                .Select(h => (object)new { Color = Color.OrangeRed, HeaderItem = h, ChildItems = h.Items.Select(i => new { Item = i }).ToList() })
                .ToList();
        }

        // Items: Color, HeaderItem (a SafetyBehaviourHeader) and ChildItems (each with Item, a SafetyBehaviourItem).
        public List<object> InfoHeaders { get; }
    }
}
