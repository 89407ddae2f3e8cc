/*
 * Passes each error check unchanged to the injected UI service. AllowContinue returns that
 * service's answer, and DoNotAllowContinue only forwards the message and title.
 */
using System.Collections.Generic;
using Sage.PL.FK.Api.Interfaces.Services;
using Sage.PL.FK.Api.ViewLayer.Interfaces.Services;

namespace Sage.PL.RMK.ViewLayer.Services;

public class CheckErrorsService : ICheckErrorsService
{
    private readonly ICheckErrorsUIService checkErrorsUIService;

    public CheckErrorsService(ICheckErrorsUIService checkErrorsUIService) => this.checkErrorsUIService = checkErrorsUIService;

    public bool AllowContinue(List<string> errors, List<string> warnings, string title) =>
        this.checkErrorsUIService.AllowContinue(errors, warnings, title);

    public void DoNotAllowContinue(string errorMessage, string title) =>
        this.checkErrorsUIService.DoNotAllowContinue(errorMessage, title);
}
