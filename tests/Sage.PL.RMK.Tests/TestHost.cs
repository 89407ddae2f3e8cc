using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sage.PL.App;
using Sage.PL.Common.Interfaces;
using Sage.PL.FK.Api.BusinessLayer;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.Utils;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.Navigation.Interfaces;
using Sage.PL.RMK.ApplicationLayer.Interfaces;
using Sage.PL.RMK.ApplicationLayer.ViewModels;
using Sage.PL.RMK.ViewLayer;
using Unity;

namespace Sage.PL.RMK.Tests
{
    /// <summary>
    /// The host's container with its stand-ins, filled by the module's start, as the host joins them.
    /// </summary>
    internal sealed class TestHost
    {
        public TestHost()
        {
            HostStandIns.Register(this.Container, this.Data);
            this.Container.RegisterInstance(Fake<IShellNavigator2>.Create().Object);
            new RmkModule(this.Container).RegisterTypes();
        }

        public IUnityContainer Container { get; } = new UnityContainer();

        public InMemoryFkData Data { get; } = new InMemoryFkData();

        public ShowMessageStandIn Messages => (ShowMessageStandIn)this.Container.Resolve<IShowMessage>();

        public T Resolve<T>() => this.Container.Resolve<T>();

        /// <summary>
        /// Resolves with the module's navigator replaced by a fake, for the calls that open dialogs.
        /// </summary>
        public T ResolveWith<T>(Fake<IRmkModuleNavigator> navigator) =>
            this.Container.CreateChildContainer().RegisterInstance(navigator.Object).Resolve<T>();

        /// <summary>
        /// An RMK account 640 (allows plans) with a record of the amount on it.
        /// </summary>
        public DocumentRecord AddRecord(decimal amount, int documentId = 1, string account = "640")
        {
            // The account is added only when its number is missing, so repeated records on one
            // account share it.
            if (!this.Data.GetAccounts().Any(x => x.Number == account))
            {
                this.Data.AddAccount(account, "RMK czynne", canCreate: true);
            }

            // Year 2026, record id 1 and a fixed date; documentId 3 gives the document number "PK
            // 3/12".
            return this.Data.AddRecord(2026, documentId, 1, $"PK {documentId}/12", new DateTime(2026, 1, 10), account, DocumentSideEnum.Debit, amount);
        }

        /// <summary>
        /// Makes and saves a plan through the new plan wizard, as its view drives it.
        /// </summary>
        public BillingPlan SavePlan(DocumentRecord record, int installments = 12, Action<InstallmentsCreationComponentViewModel> criteria = null)
        {
            var wizard = this.StartWizard(record);
            wizard.InstallmentsCreationComponentViewModel.NumberOfInstallments = installments;
            // Set before the criteria callback runs, so the callback can still replace this
            // account.
            wizard.InstallmentsCreationComponentViewModel.BillingPlanInstallmentAccounts[0].Account = new Sage.PL.FK.Api.Interfaces.Models.AccountIdentifier("402");
            criteria?.Invoke(wizard.InstallmentsCreationComponentViewModel);
            // The plan is built from the criteria first; Apply then saves it.
            wizard.InitializeBillingPlan();
            wizard.ApplyCommand.Execute();
            return wizard.billingPlan;
        }

        public NewPlanMasterViewModel StartWizard(DocumentRecord record)
        {
            var wizard = this.Resolve<NewPlanMasterViewModel>();
            // The record must have an Amount: Value on an empty nullable throws.
            wizard.SetCreationDocument(BillingPlanCreationDocument.New(record.DocumentId, record.RecordId, record.DocumentYearId,
                new Money(record.Amount.Value, Currency.Base), record.Side, new DocumentAccount(record.ParentAccountNumber),
                record.DocumentDate, record.DocumentNumber, false), record.Id);
            // Runs after the creation document is set.
            wizard.InitializeInstallmentsCreationComponentViewModel();
            return wizard;
        }
    }

    /// <summary>
    /// A fake of an interface: records each call and answers by method name.
    /// </summary>
    public class Fake<T> : DispatchProxy where T : class
    {
        public List<(string Method, object[] Args)> Calls { get; } = new List<(string, object[])>();

        public Dictionary<string, Func<object[], object>> Answers { get; } = new Dictionary<string, Func<object[], object>>();

        public T Object => this as T;

        /// <summary>
        /// DispatchProxy.Create returns the proxy typed as T; the cast through object reaches its
        /// Fake&lt;T&gt; members.
        /// </summary>
        public static Fake<T> Create() => (Fake<T>)(object)DispatchProxy.Create<T, Fake<T>>();

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            // Each call is logged before it is answered, whether or not an answer exists.
            this.Calls.Add((targetMethod.Name, args));
            if (this.Answers.TryGetValue(targetMethod.Name, out var answer))
            {
                return answer(args);
            }

            // Unanswered calls give the type's default, such as false for bool or 0 for int; void
            // is excluded because Activator cannot create it, and it returns null like reference
            // types.
            return targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void)
                ? Activator.CreateInstance(targetMethod.ReturnType)
                : null;
        }
    }
}
