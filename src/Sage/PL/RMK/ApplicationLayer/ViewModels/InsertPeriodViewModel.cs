using System;
using System.Collections.Generic;
using Sage.PL.Common.Wpf.ViewModel;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// Inserting a month into a plan: the plan's months, one of which may give the new month its
    /// accounts.
    /// </summary>
    public class InsertPeriodViewModel : ViewModelBase
    {
        private DateTime? selectedPeriod;

        public List<DateTime> Periods { get; private set; } = new List<DateTime>();

        public DateTime? SelectedPeriod
        {
            get => this.selectedPeriod;
            set => this.SetProperty(ref this.selectedPeriod, value);
        }

        public void SetPeriods(List<DateTime> periods)
        {
            this.Periods = periods;
            this.OnPropertyChanged(nameof(this.Periods));
        }
    }
}
