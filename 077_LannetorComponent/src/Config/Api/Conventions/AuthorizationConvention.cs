using Lannetor.Component.Config.Api.Attributes;
using Microsoft.AspNetCore.Mvc.ApplicationModels;

namespace Lannetor.Component.Config.Api.Conventions;

/// <summary>
/// An action that names no role, neither on itself nor on its controller, gets the strictest one
/// (ManageSystem), so a new endpoint is never open by accident.
/// </summary>
public class AuthorizationConvention : IApplicationModelConvention
{
    public void Apply(ApplicationModel application)
    {
        foreach (var controller in application.Controllers)
        {
            if (controller.Filters.OfType<AuthorizationAttribute>().Any())
            {
                continue;
            }

            foreach (var action in controller.Actions.Where(action => !action.Filters.OfType<AuthorizationAttribute>().Any()))
            {
                action.Filters.Add(new AuthorizationAttribute("ManageSystem"));
            }
        }
    }
}
