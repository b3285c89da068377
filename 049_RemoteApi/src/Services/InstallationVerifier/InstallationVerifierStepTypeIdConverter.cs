/*
 * Maps a verifier step's type, and for test steps also its name, to a single step id, throwing
 * ArgumentOutOfRangeException for anything it cannot map. The string constants are step names;
 * Normal, Night and Stress are the ones GetStepId matches.
 */
using System;

namespace WindowsClientApi.Services.InstallationVerifier
{
    public static class InstallationVerifierStepTypeIdConverter
    {
        public const string Normal = "normal";
        public const string Night = "night";
        public const string Stress = "stress";
        public const string Prepare = "prepare";
        public const string Deploy = "deploy";
        public const string CleanUp = "cleanUp";
        public const string Report = "report";
        public const string Unknown = "unknown";

        /// <summary>
        /// Non-test types map one-to-one and ignore stepName, so (Deploy, null) returns Deploy.
        /// </summary>
        public static InstallationVerifierStepTypeId GetStepId(InstallationVerifierStepType stepType, string stepName)
        {
            switch (stepType)
            {
                case InstallationVerifierStepType.Prepare:
                    return InstallationVerifierStepTypeId.Prepare;

                case InstallationVerifierStepType.Deploy:
                    return InstallationVerifierStepTypeId.Deploy;

                case InstallationVerifierStepType.CleanUp:
                    return InstallationVerifierStepTypeId.CleanUp;

                case InstallationVerifierStepType.Report:
                    return InstallationVerifierStepTypeId.Report;

                case InstallationVerifierStepType.Unknown:
                    return InstallationVerifierStepTypeId.Unknown;

                case InstallationVerifierStepType.Test:
                    // String switches compare ordinally and are case-sensitive: (Test, "night")
                    // gives Night, but (Test, "Night") or a null name throws. The exception names
                    // "stepType" and reports the Test value, not the name that failed to match.
                    switch (stepName)
                    {
                        case Normal:
                            return InstallationVerifierStepTypeId.Normal;

                        case Night:
                            return InstallationVerifierStepTypeId.Night;

                        case Stress:
                            return InstallationVerifierStepTypeId.Stress;

                        default:
                            throw new ArgumentOutOfRangeException("stepType", stepType, null);
                    }
                // Any other enum value, including an undefined numeric cast, lands here.
                default:
                    throw new ArgumentOutOfRangeException("stepType", stepType, null);
            }
        }
    }
}
