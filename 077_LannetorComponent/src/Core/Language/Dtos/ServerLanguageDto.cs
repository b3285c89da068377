/*
 * Carries a server's language setting, which is "en" unless the initializer supplies another
 * value.
 */
namespace Lannetor.Component.Core.Language.Dtos;

public class ServerLanguageDto
{
	public string Language { get; init; } = "en";
}
