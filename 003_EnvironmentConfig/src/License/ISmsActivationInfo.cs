/*
 * Supplies SMS activation data: a list of countries, each holding operators and their short
 * numbers, plus message texts and a check on whether sending is available.
 */
using EnvironmentConfig.DataValue;
using System.Collections.Generic;

namespace EnvironmentConfig.License
{
    public interface ISmsActivationInfo
    {
        List<Country> GetCountries();
        string PurchasedSmsConditionalSmsText { get; }
        string OptInSmsConditionalText { get; }
        string DOptInSmsSuccessedAnswerText { get; }
        bool IsAvailableSmsSending();
    }
}
