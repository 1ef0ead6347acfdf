/*
 * A list view that shows the entries from MenuListData and binds each row's text to Title and its
 * icon to IconSource. It rebuilds the list whenever a Profile view sends the "Update Hub" message.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.Root
{
    public class MenuListView : ListView
    {
        public List<MenuItem> data = new MenuListData();

        public MenuListView()
        {
            // Only messages sent by a View.Profile instance under this exact name reach this
            // handler.
            MessagingCenter.Subscribe<View.Profile>(this, "Update Hub", sender =>
            {
                RefreshData();
            });
            ItemsSource = data;
            VerticalOptions = LayoutOptions.FillAndExpand;
            BackgroundColor = Color.Transparent;
            SeparatorVisibility = SeparatorVisibility.None;
            var cell = new DataTemplate(typeof(MenuCell));
            // The template applies this color to each cell it creates, on top of MenuCell's own
            // default.
            cell.SetValue(TextCell.TextColorProperty, Xamarin.Forms.Color.DimGray);
            cell.SetBinding(TextCell.TextProperty, "Title");
            cell.SetBinding(ImageCell.ImageSourceProperty, "IconSource");
            ItemTemplate = cell;
        }

        /// <summary>
        /// Builds a fresh list and rebinds, since the list raises no change notifications.
        /// </summary>
        public void RefreshData()
        {
            data = null;
            data = new MenuListData();
            ItemsSource = data;

        }
    }
}
