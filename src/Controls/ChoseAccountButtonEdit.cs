/*
 * A button editor that holds an account number. Account builds a new AccountIdentifier from the
 * edit text on every read and writes back only its Number. The default button and
 * OpenAccountChooseWindow open the chooser through RmkModuleNavigator, and the chosen result flows
 * back through the Account setter into EditValue.
 */
using System.Windows;
using DevExpress.Xpf.Editors;
using Sage.PL.FK.Api.Interfaces.Models;
using Sage.PL.RMK.ViewLayer.Services;

namespace Sage.PL.RMK.ViewLayer.Controls
{
    public class ChoseAccountButtonEdit : ButtonEdit
    {
        public AccountIdentifier Account
        {
            get => new(this.EditValue?.ToString() ?? string.Empty);
            set => this.EditValue = value.Number;
        }

        protected override void OnIsReadOnlyChanged()
        {
            base.OnIsReadOnlyChanged();
            // Keeps the chooser button unavailable while the editor is read-only.
            this.AllowDefaultButton = !this.IsReadOnly;
        }

        /// <inheritdoc />
        public override bool DoValidate()
        {
            // The getter never returns null, so this fails exactly when the parsed identifier's
            // IsValid is false, before base validation runs.
            if (this.Account is { IsValid: false })
                return false;

            return base.DoValidate();
        }

        public void OpenAccountChooseWindow()
        {
            RmkModuleNavigator.Instance
                .ShowSelectAccountFromPlanView(this.Account, result => Account = result);
        }
        
        protected override void OnDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            base.OnDefaultButtonClick(sender, e);
            OpenAccountChooseWindow();
        }
    }
}
