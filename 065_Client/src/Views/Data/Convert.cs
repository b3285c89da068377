/*
 * Builds a grid configuration view model from a grid view frame by turning each GridLayoutItem
 * into a placeholder with its column, row, width and height. Items of other LayoutItem types are
 * skipped, the mode is passed through, and the automation id is always "dynamic".
 */
namespace Client.Views.Data
{
    using System.Collections.Generic;

    public static class Convert
    {
        public static GridConfigurationViewModel To(GridConfigurationMode configurationMode, GridViewFrame gridViewFrame)
        {
            var placeholders = new List<PlaceholderViewModel>();
            foreach (LayoutItem item in gridViewFrame.LayoutItems)
            {
                if (item is GridLayoutItem gridLayoutItem)
                {
                    PlaceholderViewModel placeholder = To(gridLayoutItem);
                    placeholders.Add(placeholder);
                }
            }

            return new GridConfigurationViewModel(configurationMode, "dynamic", placeholders.ToArray());
        }

        private static PlaceholderViewModel To(GridLayoutItem gridLayoutItem)
        {
            return new PlaceholderViewModel(gridLayoutItem.Column, gridLayoutItem.Row, gridLayoutItem.Width, gridLayoutItem.Height);
        }
    }
}
