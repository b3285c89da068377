/*
 * Code-behind for DeleteDialog that sets up shared column width defaults and keeps group expanders
 * open across regrouping. The Expanded and Collapsed events record each group's state by name in a
 * map, and the Loaded event of each newly created expander reads that state back.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.Certificate.Delete
{
    public partial class DeleteDialog
    {
        /// <summary>
        /// Static, so one settings object is acquired for the dialog type and shared by every
        /// instance; GetColumnSettings is passed as the source of the column defaults.
        /// </summary>
        private static IDialogSettings settings = DialogSettingsFactory.Acquire<DeleteDialog>(GetColumnSettings);
        /// <summary>
        /// Lives per dialog instance; keys are group names turned into strings, so two groups whose
        /// names print alike share one entry.
        /// </summary>
        private readonly Dictionary<string, bool> expandedGroups = new Dictionary<string, bool>( );

        public DeleteDialog( )
        {
            InitializeComponent( );
        }

        public static IDialogSettings Settings { get { return settings; } }

        /// <summary>
        /// Registers default widths for the IssuedBy, IssuedTo and ValidTo columns, each flagged as
        /// the default width setting.
        /// </summary>
        private static DialogSettings GetColumnSettings( )
        {
            var deleteDialogSettings = new DialogSettings( );
            deleteDialogSettings.Register(
                "IssuedBy", DefaultColumnWidths.CertificateIssuedBy, isWidthDefaultSetting: true );
            deleteDialogSettings.Register(
                "IssuedTo", DefaultColumnWidths.CertificateIssuedTo, isWidthDefaultSetting: true );
            deleteDialogSettings.Register(
                "ValidTo", DefaultColumnWidths.CertificateValidTo, isWidthDefaultSetting: true );
            return deleteDialogSettings;
        }

        // Need to restore expander-state because by default the expander is collapsed when
        // grouping is changed, the expander is new each time it's created
        private void OnExpanderLoaded( object sender, RoutedEventArgs e )
        {
            var expander = (Expander)sender;
            var group = (CollectionViewGroup)expander.DataContext;
            var groupName = group.Name.ToString( );
            // A group with no recorded state starts collapsed.
            var isExpanded = false;

            if ( expandedGroups.ContainsKey( groupName ) )
                isExpanded = expandedGroups[groupName];

            // Setting this to true can raise Expanded, which only writes the same value back into
            // the map.
            expander.IsExpanded = isExpanded;
        }

        private void OnExpanderExpanded( object sender, RoutedEventArgs e )
        {
            UpdateExpandedGroups( sender );
        }

        private void OnExpanderCollapsed( object sender, RoutedEventArgs e )
        {
            UpdateExpandedGroups( sender );
        }

        /// <summary>
        /// Assumes the sender is an Expander whose DataContext is a CollectionViewGroup; anything
        /// else makes the cast or the Name lookup fail.
        /// </summary>
        private void UpdateExpandedGroups( object sender )
        {
            var expander = (Expander)sender;
            var group = (CollectionViewGroup)expander.DataContext;
            var groupName = group.Name.ToString( );

            expandedGroups[groupName] = expander.IsExpanded;
        }
    }
}
