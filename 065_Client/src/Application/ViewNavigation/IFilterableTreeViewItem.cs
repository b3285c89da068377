namespace Client.Application.ViewNavigation
{
    using Telvonex.UI.Mvvm;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Interface to achieve recursive sibling structure filtering
    /// </summary>
    public interface IFilterableTreeViewItem : IFilterable
    {
        /// <summary>
        /// Children collection
        /// </summary>
        ObservableCollection<IFilterableTreeViewItem> Children { get; }

        /// <summary>
        /// Identifies whether the current item should be expanded or not
        /// </summary>
        bool IsExpanded { get; set; }

        /// <summary>
        /// Identifies whether the current item should be visible or not
        /// </summary>
        bool IsExcluded { get; set; }

        /// <summary>
        /// Recursively updates the tree view structure if required 
        /// if several levels are visibles, as the root elements need to be first identified as visible 
        /// and then tell them to process their childrens if they have any
        /// 
        /// Workaround found to avoid cross thread exceptions thanks to:
        /// http://www.codeproject.com/Articles/9517/Custom-TreeView-with-filtering-and-databinding
        /// </summary>
        void UpdateSelection();
    }
}
