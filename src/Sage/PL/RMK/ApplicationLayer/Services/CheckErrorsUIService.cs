/*
 * Turns lists of validation errors and warnings into a yes-or-no decision on whether to go on. If
 * either list has entries, it shows them in a question dialog with save and cancel buttons. It can
 * also show a single error message that lets the user do nothing but dismiss it.
 */
using System.Collections.Generic;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.Validation;
using Sage.PL.FK.Api.ViewLayer.Interfaces.Services;

namespace Sage.PL.RMK.ApplicationLayer.Services
{
    public class CheckErrorsUIService : ICheckErrorsUIService
    {
        private readonly IShowMessage showMessage;

        public CheckErrorsUIService(IShowMessage showMessage)
        {
            this.showMessage = showMessage;
        }

        public bool AllowContinue(List<string> errors, List<string> warnings, string title)
        {
            var validationResult = new ValidationResult();
            validationResult.Errors = errors;
            validationResult.Warnings = warnings;

            if (validationResult.HasErrors || validationResult.HasWarings)
            {
                var result = this.showMessage.ShowValidationResultInfo("Błędy i ostrzeżenia",
                    validationResult, title, "Zapisz", "Anuluj", MessageType.Question, MessageResult.Close);
                // Only an explicit Cancel stops processing; Close or any other dialog result
                // counts as permission to continue.
                if (result == MessageResult.Cancel)
                    return false;
            }

            return true;
        }

        public void DoNotAllowContinue(string errorMessage, string title)
        {
            this.showMessage.ShowMessage(errorMessage, title, null);
        }
    }
}
