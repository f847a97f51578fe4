/*
 * Code-behind that keeps the view model in DataContext, so the XAML bindings and IViewFor share
 * one object.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Plugin.App.Wpf.ViewModels;
using ReactiveUI;

namespace Plugin.App.Wpf.Views
{
    public partial class IssueAreaConfiguratorView : UserControl, IViewFor<IssueAreaConfiguratorViewModel>
    {
        public IssueAreaConfiguratorView()
        {
            InitializeComponent();
        }

        public IssueAreaConfiguratorViewModel ViewModel
        {
            get => (IssueAreaConfiguratorViewModel)DataContext;
            set => DataContext = value;
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IssueAreaConfiguratorViewModel)value;
        }

        /// <summary>
        /// Subscribe is what runs the command, because Execute alone returns a cold observable;
        /// ViewModel must be set before the view loads.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e) => ViewModel.LoadConfigCommand.Execute().Subscribe();
    }
}
