/*
 * Covers the question that weighs errors and warnings before an action, and the licence and
 * permission checks run before dimensioning. Each test reads back the messages the host's message
 * service collected.
 */
using System.Collections.Generic;
using Sage.PL.Common.Interfaces;
using Sage.PL.FK.Api.Interfaces.Services;
using Sage.PL.RMK.ViewLayer.Services;
using Xunit;

namespace Sage.PL.RMK.Tests
{
    /// <summary>
    /// Job 16, the errors and warnings question, and job 14's checks before dimensioning.
    /// </summary>
    public class CheckErrorsAndDimensioningTests
    {
        private readonly TestHost host = new TestHost();

        [Fact]
        public void AllowContinue_WithNothingToReport_ContinuesWithoutAsking()
        {
            // With empty error and warning lists, the call returns true without showing any
            // message.
            var allowed = this.host.Resolve<ICheckErrorsService>().AllowContinue(new List<string>(), new List<string>(), "Zapis");

            Assert.True(allowed);
            Assert.Empty(this.host.Messages.Messages);
        }

        /// <summary>
        /// Any answer but Cancel lets the action go on, and the warning text must still reach the
        /// shown message.
        /// </summary>
        [Theory]
        [InlineData(MessageResult.Cancel, false)]
        [InlineData(MessageResult.Close, true)]
        public void AllowContinue_WithWarnings_OnlyCancelStops(MessageResult answer, bool expected)
        {
            this.host.Messages.Answer = answer;

            var allowed = this.host.Resolve<ICheckErrorsService>().AllowContinue(new List<string>(), new List<string> { "Uwaga" }, "Zapis");

            Assert.Equal(expected, allowed);
            Assert.Contains("Uwaga", this.host.Messages.Messages);
        }

        [Fact]
        public void VerifyLicence_RefusedByTheLicence_WarnsAndStops()
        {
            // The licence check returns false and must show its notice.
            Assert.False(this.host.Resolve<DimensionHelper>().VerifyLicence());
            Assert.Contains("Funkcjonalność wymiarowania planów RMK nie jest dostępna.", this.host.Messages.Messages);
        }

        [Fact]
        public void VerfiyPermision_WithoutTheAccessKey_ShowsTheError()
        {
            // Without the access key, the check returns false and shows a message starting with
            // the rights text.
            Assert.False(this.host.Resolve<DimensionHelper>().VerfiyPermision());
            Assert.Contains(this.host.Messages.Messages, x => x.StartsWith("Nie masz nadanych praw"));
        }
    }
}
