/*
 * MVC authorization filter that compares the X-Telvonex-User-Role request header against the role
 * named on the attribute, skipping all checks in development.
 */
using Lannetor.Component.Shared;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System.Net;

namespace Lannetor.Component.Config.Api.Attributes
{
    public class AuthorizationAttribute : Attribute, IAuthorizationFilter
    {
        private string _role;
        public AuthorizationAttribute(string role)
        {   
            _role = role;
        }
        public void OnAuthorization(AuthorizationFilterContext context)
        {
            if (ComponentConfiguration.IsDev)
            {
                return;
            }
            // A missing header becomes an empty string and so fails every role check; matches are
            // exact and case-sensitive.
            string header = context.HttpContext.Request.Headers["X-Telvonex-User-Role"].ToString();

            // Roles nest: ManageSystem admits only Admin, EditViews adds Operator, and
            // BasePermission adds Viewer. Setting context.Result stops the request before the
            // action runs.
            switch (_role)
            {
                case "ManageSystem":
                    if (header != "Admin") 
                        context.Result = new ForbidResult();
                    break;
                case "EditViews":
                    if (header != "Admin" && header != "Operator") 
                        context.Result = new ForbidResult();
                    break;
                case "BasePermission":
                    if (header != "Admin" && header != "Operator" && header != "Viewer")
                        context.Result = new ForbidResult();
                    break;
                default:
                    // An unrecognized role name answers every request with 501.
                    context.Result = new StatusCodeResult((int)HttpStatusCode.NotImplemented);
                    break; ;
            }
        }
    }
}
