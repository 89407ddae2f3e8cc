/*
 * Switches between the creation and preview components, but changes ShownComponent only when
 * ComponentChangedEvent arrives through Show; the switch commands only call the navigator. The
 * ShownComponent setter refreshes both Is...Shown flags and re-queries the three grid commands,
 * and Show also starts a reload of the plans when the preview is shown. The view model owns both
 * component view models and the event subscription, and releases all of them in Dispose.
 */
using Prism.Commands;
using Prism.Events;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.RMK.ApplicationLayer.Events;
using Sage.PL.RMK.ApplicationLayer.Interfaces;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// The module's master view: the creation and the preview components, one shown at a time, and
    /// the toolbar.
    /// </summary>
    public class RmkMasterViewModel : ViewModelBase
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IRmkModuleNavigator moduleNavigator;
        private readonly SubscriptionToken componentChangedToken;
        /// <summary>
        /// Starts on the creation component, so print, export and group modification stay disabled
        /// until the preview is shown.
        /// </summary>
        private RmkViewComponentType shownComponent = RmkViewComponentType.RmkPlanCreationComponent;

        public RmkMasterViewModel(IEventAggregator eventAggregator, IRmkModuleNavigator moduleNavigator,
            RmkPlanCreationComponentViewModel creationComponentViewModel, RmkPlanPreviewComponentViewModel previewComponentViewModel)
        {
            this.eventAggregator = eventAggregator;
            this.moduleNavigator = moduleNavigator;
            this.CreationComponentViewModel = creationComponentViewModel;
            this.PreviewComponentViewModel = previewComponentViewModel;
            // The token is kept so Dispose can remove this subscription; Show runs once for each
            // published event.
            this.componentChangedToken = eventAggregator.GetEvent<ComponentChangedEvent>().Subscribe(this.Show);

            this.SwitchToCreationCommand = new DelegateCommand(moduleNavigator.SwitchToRmkPlanCreationView);
            this.SwitchToPreviewCommand = new DelegateCommand(moduleNavigator.SwitchToRmkPlanPreviewView);
            this.ConfigureAccountsCommand = new DelegateCommand(this.ConfigureAccounts);
            // This command has no can-execute check, so the settings dialog opens from either
            // component.
            this.PreviewSettingsCommand = new DelegateCommand(previewComponentViewModel.ShowPreviewSettings);
            // The lambda reads the flag only when WPF re-queries the command, which happens when
            // the ShownComponent setter calls RaiseCanExecuteChanged.
            this.PrintCommand = new DelegateCommand(previewComponentViewModel.Print, () => this.IsPreviewComponentShown);
            this.ExportCommand = new DelegateCommand(previewComponentViewModel.Export, () => this.IsPreviewComponentShown);
            this.GroupModificationCommand = new DelegateCommand(previewComponentViewModel.ModifyGroup, () => this.IsPreviewComponentShown);
        }

        public RmkPlanCreationComponentViewModel CreationComponentViewModel { get; }

        public RmkPlanPreviewComponentViewModel PreviewComponentViewModel { get; }

        public RmkViewComponentType ShownComponent
        {
            get => this.shownComponent;
            private set
            {
                // The notifications below are raised on every set, even when the value does not
                // change.
                this.SetProperty(ref this.shownComponent, value);
                this.OnPropertyChanged(nameof(this.IsCreationComponentShown));
                this.OnPropertyChanged(nameof(this.IsPreviewComponentShown));
                // Without these calls, the toolbar buttons would keep the enabled state they had
                // before the switch.
                this.PrintCommand.RaiseCanExecuteChanged();
                this.ExportCommand.RaiseCanExecuteChanged();
                this.GroupModificationCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsCreationComponentShown => this.ShownComponent == RmkViewComponentType.RmkPlanCreationComponent;

        public bool IsPreviewComponentShown => this.ShownComponent == RmkViewComponentType.RmkPlanPreviewComponent;

        public DelegateCommand SwitchToCreationCommand { get; }

        public DelegateCommand SwitchToPreviewCommand { get; }

        public DelegateCommand ConfigureAccountsCommand { get; }

        public DelegateCommand PreviewSettingsCommand { get; }

        /// <summary>
        /// Print, export and group modification act on the plans grid, so they run only while it is
        /// shown.
        /// </summary>
        public DelegateCommand PrintCommand { get; }

        public DelegateCommand ExportCommand { get; }

        public DelegateCommand GroupModificationCommand { get; }

        public override void Dispose()
        {
            // The subscription is removed first, so a later event cannot reach Show and touch the
            // disposed components.
            this.eventAggregator.GetEvent<ComponentChangedEvent>().Unsubscribe(this.componentChangedToken);
            this.CreationComponentViewModel.Dispose();
            this.PreviewComponentViewModel.Dispose();
        }

        /// <summary>
        /// Shows the component; the plans are loaded again each time the preview is shown.
        /// </summary>
        private void Show(RmkViewComponentType component)
        {
            this.ShownComponent = component;
            if (component == RmkViewComponentType.RmkPlanPreviewComponent)
            {
                // The task is discarded, so Show returns before the reload ends; the preview's
                // IsLoading flag covers the wait.
                _ = this.PreviewComponentViewModel.ReloadAsync();
            }
        }

        /// <summary>
        /// The accounts that allow plans may change, so the records to plan are loaded again.
        /// </summary>
        private void ConfigureAccounts()
        {
            // Reload runs only after the navigator call returns, and it filters accounts again by
            // CanCreate.
            this.moduleNavigator.ShowConfigureRmkAccountsDialog();
            this.CreationComponentViewModel.Reload();
        }
    }
}
