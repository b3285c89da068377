/*
 * Turns a grid view frame into a grid configuration view model by mapping each layout item, in the
 * frame's order, to a placeholder with its column, row, width and height, then wrapping the array
 * with the given configuration mode.
 */
using System;
using System.Collections.Generic;
using Client.LiveView.Views.Data;
using GridConfigurationMode = Client.Views.Data.GridConfigurationMode;

namespace Client.LiveView.Views.Private.Data
{
    public static class Convert
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification="GridViewFrameDO type needs to be specified here.")]
        public static GridConfigurationViewModel To(GridConfigurationMode configurationMode, GridViewFrame gridViewFrame)
        {
            var gridConfigurationList = new List<PlaceholderViewModel>();
            foreach (GridLayoutItem item in gridViewFrame.LayoutItems)
            {
                var placeholder = To(item);
                gridConfigurationList.Add(placeholder);
            }

            // A frame with no layout items gives a configuration with an empty placeholder array.
            return new GridConfigurationViewModel(configurationMode, gridConfigurationList.ToArray());
        }

        private static PlaceholderViewModel To(GridLayoutItem gridLayoutItem)
        {
            return new PlaceholderViewModel(gridLayoutItem.Column, gridLayoutItem.Row, gridLayoutItem.Width, gridLayoutItem.Height);
        }
    }
}
