namespace Telvonex.Vehicle.Data.Common.DataValidation;

using Microsoft.Extensions.Logging;

using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

/// <summary>
/// Provides validation for all the required data.
/// </summary>
public class DataValidationService : IDataValidationService
{
    /// <summary>
    /// Logger for errors.
    /// </summary>
    private readonly ILogger<DataValidationService> logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataValidationService" /> class.
    /// </summary>
    /// <param name="logger">Logger for errors.</param>
    public DataValidationService(ILogger<DataValidationService> logger)
    {
        this.logger = logger;
    }

    /// <summary>
    /// Validates the provided data.
    /// </summary>
    /// <param name="data">Data to validate.</param>
    /// <returns>True if data is valid.</returns>
    public bool TryValidateData(object data)
    {
        // A null data throws ArgumentNullException here, so nothing is logged.
        var context = new ValidationContext(data);
        var validationResults = new List<ValidationResult>();

        // Passing true checks every property's attributes, not only Required; nested objects and
        // collection items are not validated.
        var isValid = Validator.TryValidateObject(data, context, validationResults, true);

        if (isValid)
        {
            return true;
        }
        else
        {
            // Every failure is joined with "; " so one warning lists them all, not just the first.
            var errorMessages = string.Join("; ", validationResults.Select(r => r.ErrorMessage));
            this.logger.LogWarning("Data validation failed: {Errors}", errorMessages);

            return false;
        }
    }
}
