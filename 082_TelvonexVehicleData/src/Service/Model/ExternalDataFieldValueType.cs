/*
 * Three kinds of value an external data field can hold: text, image URL or number.
 */
namespace Telvonex.Vehicle.Data.Service.Model;

public enum ExternalDataFieldValueType
{
    Text,
    ImageUrl,
    Number
}
