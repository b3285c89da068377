/*
 * Supplies the endpoints, cookie names, keys and GraphQL request bodies for a cloud sign-in and
 * inventory service, choosing between a staging and a production set through
 * DevelopmentFeatures.CloudStaging. The public properties read the toggle on every access, so each
 * result follows the toggle's value at that moment. The private static readonly URLs are built
 * once, at type initialization, from the domain constants. The query-body methods turn a fixed
 * GraphQL document, its operation name and an optional orgId into a JSON string, ready to post to
 * one of the GraphQL URLs.
 */
using Newtonsoft.Json;
using CA.Core.FeatureToggling;

namespace Client.Common.SecureRemoteAccessV2.Private
{
    internal static class TelvonexConnectHelper
    {
        // Domains
        public const string TelvonexWildcardDomain = "*.vendor.example";
        private const string TelvonexConnectDomainProd = "eu.login.vendor.example";

        private const string TelvonexConnectDomainStage = "stage.login.vendor.example";

        private const string AcxDomainProd = "eu.cs.vendor.example";

        private const string AcxDomainStage = "eu.stage.cs.vendor.example";

        private const string AcsInventoryDomainProd = "inventory-prod.vendor.example";

        private const string AcsInventoryDomainStage = "inventory-stage.vendor.example";

        // The VMS API's addresses are not in the tree: placeholders in the style of the others.
        private const string VmsApiDomainProd = "vms-api.vendor.example";

        private const string VmsApiDomainStage = "vms-api-stage.vendor.example";

        // Redirect
        private const string RedirectQueryParameterName = "redirectUrl";

        /// <summary>
        /// The trailing slash here is what separates the domain from RedirectInterceptPath, because
        /// RedirectAddressUrl joins the two with no separator.
        /// </summary>
        private const string RedirectWhiteListedDomain = "https://www.vendor.example/";
        private const string RedirectInterceptPath = "connect-acs-pro-redirect";

        // Client/Server ACX_KEY
        private const string ClientAcxKeyProd = "<CLIENT_ACX_KEY_PROD>";

        private const string ClientAcxKeyStage = "<CLIENT_ACX_KEY_STAGE>";

        private const string ServerAcxKeyProd = "<SERVER_ACX_KEY_PROD>";

        private const string ServerAcxKeyStage = "<SERVER_ACX_KEY_STAGE>";


        // Cookie Keys

        public const string LegacySecurityIdentifierCookieName = "session.sid";
        private const string SecurityIdentifierCookieNameStage = "stage_telvonex_connect_session_sid";
        private const string SecurityIdentifierCookieNameProd = "telvonex_connect_session_sid";


        // GraphQL queries

        private const string GetOrganizationsQuery = "query getOrganizations { organizations { organizations { arn name createdAt } } }";

        private const string GetOrganizationDataUsageQuery = "query getOrganizationDataUsage($orgId: ID!) { organizationDataUsage(organizationId: $orgId) { usageInBytes limitInBytes limitReached } }";

        /// <summary>
        /// includeInactive is true, so stations marked inactive are returned as well, and only
        /// their names are requested.
        /// </summary>
        private const string GetServersQuery = "query getServers($orgId: ID!) { cameraStationsInOrganization(organizationId: $orgId, includeInactive: true) { cameraStations { name } } }";

        /// <summary>
        /// Every property built this way evaluates the toggle per call rather than caching it.
        /// Callers that store the returned string keep the environment that was active when they
        /// read it.
        /// </summary>
        public static string TelvonexConnectDomain => DevelopmentFeatures.CloudStaging ? TelvonexConnectDomainStage : TelvonexConnectDomainProd;
        public static string RedirectQueryParameter => $"{RedirectQueryParameterName}={RedirectAddressUrl}";
        public static string ClientAcxKey => DevelopmentFeatures.CloudStaging ? ClientAcxKeyStage : ClientAcxKeyProd;
        public static string ServerAcxKey => DevelopmentFeatures.CloudStaging ? ServerAcxKeyStage : ServerAcxKeyProd;
        /// <summary>
        /// Only this cookie name follows the toggle. LegacySecurityIdentifierCookieName is the same
        /// in both environments.
        /// </summary>
        public static string SecurityIdentifierCookieName => DevelopmentFeatures.CloudStaging ? SecurityIdentifierCookieNameStage : SecurityIdentifierCookieNameProd;

        /*
         * URLS
         */

        // Login URLS
        private static readonly string TelvonexConnectProd = $"https://{TelvonexConnectDomainProd}";
        private static readonly string TelvonexConnectStage = $"https://{TelvonexConnectDomainStage}";
        /// <summary>
        /// Static readonly initializers run in textual order, so these fields must stay below
        /// TelvonexConnectProd and TelvonexConnectStage. If they were moved above, they would read
        /// null, interpolate it as an empty string and produce just "/login".
        /// </summary>
        private static readonly string TelvonexConnectLoginProd = $"{TelvonexConnectProd}/login";
        private static readonly string TelvonexConnectLoginStage = $"{TelvonexConnectStage}/login";
        public static string TelvonexConnectLoginUrl => DevelopmentFeatures.CloudStaging ? TelvonexConnectLoginStage : TelvonexConnectLoginProd;


        // Token URLS
        private static readonly string TelvonexConnectTokenProd = $"{TelvonexConnectProd}/token";
        private static readonly string TelvonexConnectTokenStage = $"{TelvonexConnectStage}/token";
        public static string TelvonexConnectTokenUrl => DevelopmentFeatures.CloudStaging ? TelvonexConnectTokenStage : TelvonexConnectTokenProd;


        // Logout URLS
        private static readonly string TelvonexConnectLogoutProd = $"{TelvonexConnectProd}/logout";
        private static readonly string TelvonexConnectLogoutStage = $"{TelvonexConnectStage}/logout";
        public static string TelvonexConnectLogoutUrl => DevelopmentFeatures.CloudStaging ? TelvonexConnectLogoutStage : TelvonexConnectLogoutProd;


        // Logout Callback URLS
        private static readonly string TelvonexConnectLogoutCallbackProd = $"{TelvonexConnectProd}/logout_callback";
        private static readonly string TelvonexConnectLogoutCallbackStage = $"{TelvonexConnectStage}/logout_callback";
        public static string TelvonexConnectLogoutCallbackUrl => DevelopmentFeatures.CloudStaging ? TelvonexConnectLogoutCallbackStage : TelvonexConnectLogoutCallbackProd;

        // Redirect url
        public static string RedirectAddressUrl => $"{RedirectWhiteListedDomain}{RedirectInterceptPath}";

        // ACX URLS

        private static readonly string AcxProd = $"https://{AcxDomainProd}";

        private static readonly string AcxStage = $"https://{AcxDomainStage}";

        private static readonly string AcxGraphqlProd = $"{AcxProd}/internal/graphql";

        private static readonly string AcxGraphqlStage = $"{AcxStage}/internal/graphql";

        /// <summary>
        /// The ACX service exposes its GraphQL endpoint under /internal/graphql, while the
        /// inventory endpoint below sits at /graphql.
        /// </summary>
        public static string AcxGraphqlUrl => DevelopmentFeatures.CloudStaging ? AcxGraphqlStage : AcxGraphqlProd;

        private static readonly string AcsInventoryProd = $"https://{AcsInventoryDomainProd}";

        private static readonly string AcsInventoryStage = $"https://{AcsInventoryDomainStage}";

        private static readonly string AcsInventoryGraphqlProd = $"{AcsInventoryProd}/graphql";

        private static readonly string AcsInventoryGraphqlStage = $"{AcsInventoryStage}/graphql";

        public static string AcsInventoryGraphqlUrl => DevelopmentFeatures.CloudStaging ? AcsInventoryGraphqlStage : AcsInventoryGraphqlProd;

        public static string VmsApiGraphQlUrl => $"https://{(DevelopmentFeatures.CloudStaging ? VmsApiDomainStage : VmsApiDomainProd)}/graphql";


        // GraphQL functions
        public static string GetOrganizationsQueryBody() => JsonConvert.SerializeObject(new
        {
            query = GetOrganizationsQuery,
            operationName = "getOrganizations",
        });

        /// <summary>
        /// The anonymous object new { orgId } serializes as {"orgId": ...}, which matches the
        /// $orgId variable in the query. Renaming the parameter would change that JSON key and
        /// break the match. Newtonsoft's default settings write a null orgId as JSON null.
        /// </summary>
        public static string GetOrganizationDataUsageQueryBody(string orgId) => JsonConvert.SerializeObject(new
        {
            query = GetOrganizationDataUsageQuery,
            operationName = "getOrganizationDataUsage",
            variables = new { orgId },
        });

        /// <summary>
        /// The request is built the same way as the data-usage body; only the query text and
        /// operationName differ, and the operationName must match the name declared inside
        /// GetServersQuery.
        /// </summary>
        public static string GetServersQueryBody(string orgId) => JsonConvert.SerializeObject(new
        {
            query = GetServersQuery,
            operationName = "getServers",
            variables = new { orgId },
        });
    }
}
