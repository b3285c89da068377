/*
 * Holds one camera feature: which users it applies to, its names and info text, request type, VMS
 * hint and requirement, a response flag, the request URL and its parameter list. DtoDoConverter
 * builds it from a FeatureDto and turns it back into one. Every property has a public setter, so
 * the object can change after construction.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using WindowsClientApi.Services.DeviceFeatureControl;

namespace Client.LiveView.CameraFeatures
{
  /// <summary>
  /// Feature with parameters (command). It has request URL that needs to be hit when executing the feature.
  /// </summary>
  public class CameraFeature
  {
    [SuppressMessage(
      "Microsoft.Design",
      "CA1054:UriPropertiesShouldNotBeStrings",
      Justification = "Mirroring property JSON response")]
    public CameraFeature(
      IList<UserTypeDto> users,
      string name,
      string niceName,
      string info,
      string requestType,
      string vmsHint,
      string vmsRequirement,
      bool response,
      string requestUrl,
      IList<ParameterBase> parameters)
    {
      // Each argument is stored as given, with no null checks and no copying, so lists passed in
      // stay shared with the caller.
      Users = users;
      Name = name;
      NiceName = niceName;
      Info = info;
      RequestType = requestType;
      VmsHint = vmsHint;
      VmsRequirement = vmsRequirement;
      Response = response;
      RequestUrl = requestUrl;
      Parameters = parameters;
    }

    public IList<UserTypeDto> Users { get; set; }

    public string Name { get; set; }

    public string NiceName { get; set; }

    public string Info { get; set; }

    public string RequestType { get; set; }

    public string VmsHint { get; set; }

    public string VmsRequirement { get; set; }

    public bool Response { get; set; }

    [SuppressMessage(
      "Microsoft.Design",
      "CA1056:UriPropertiesShouldNotBeStrings",
      Justification = "Mirroring property JSON response")]
    public string RequestUrl { get; set; }

    public IList<ParameterBase> Parameters { get; set; }
  }
}
