using System;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.View.DustApp
{
    /// <summary>
    /// The work sites list view.
    /// </summary>
    public partial class WorkSitesListView : ContentPage
    {
        /// <summary>
        /// Create the work sites list view
        /// </summary>
        public WorkSitesListView()
        {
            // Builds the page from its XAML, which must happen before any of its elements are
            // used.
            InitializeComponent();
        }

        private void OnDelete(object sender, EventArgs e)
        {
        }

        private void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
        }

        private void BtnAdd_OnClicked(object sender, EventArgs e)
        {
        }
    }
}
