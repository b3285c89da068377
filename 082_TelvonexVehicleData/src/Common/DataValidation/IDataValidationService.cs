namespace Telvonex.Vehicle.Data.Common.DataValidation;

/// <summary>
/// Validates objects from Request and Response to API for GateServices
/// </summary>
public interface IDataValidationService
{
    /// <summary>
    /// Try to validate the required properties of an object
    /// </summary>
    /// <param name="data">Data to validate</param>
    /// <returns>True if every required property is set on the object otherwise false.</returns>
    bool TryValidateData(object data);
}
