/*
 * Base row for one kind of a month's additional accountings: the subclass supplies a kind tag and
 * a display name, and each domain accounting is copied into an editable
 * AdditionalAccountingViewModel without its IsAutomatic flag, which Period.Apply sets again from
 * the subclass holding it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.Interfaces.Models;
using Sage.PL.RMK.ApplicationLayer.ViewModels;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels.BillingPlanInstallmentPeriodViewModels
{
    /// <summary>
    /// A month's additional accountings of one kind, shown as a grid in the row.
    /// </summary>
    public abstract class PeriodAdditionalAccountings : PeriodRow
    {
        protected PeriodAdditionalAccountings(Period period, string kind, string name, IEnumerable<AdditionalAccounting> accountings)
        {
            // With kind "auto", January 2026 gives "2026-01/auto".
            this.Key = $"{period.Key}/{kind}";
            this.ParentKey = period.Key;
            this.Name = name;
            this.Items = new ObservableCollection<AdditionalAccountingViewModel>(accountings.Select(x => new AdditionalAccountingViewModel
            {
                Account = new AccountIdentifier(x.Account),
                Percentage = x.Percentage,
                Value = x.Value
            }));
        }

        /// <summary>
        /// Period.Apply reads the edits from here.
        /// </summary>
        public ObservableCollection<AdditionalAccountingViewModel> Items { get; }
    }
}
