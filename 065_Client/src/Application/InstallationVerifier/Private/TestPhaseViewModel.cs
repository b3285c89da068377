/*
 * View model for one installation verifier test phase, built from a phase DTO and refreshed from
 * later DTOs through Update. Mutable values are stored through the base class Get and Set helpers,
 * so changes go through the base class, while the step id is fixed at construction. Setting State
 * also sets StateString to the matching localized text, and Name derives a localized step title
 * from the step id on every read.
 */
using System;

using Telvonex.UI.Mvvm;

using Client.Properties;
using WindowsClientApi.Services.InstallationVerifier;

namespace Client.Application.InstallationVerifier.Private;

public class TestPhaseViewModel : ViewModelBase
{
    /// <summary>
    /// Copies every DTO field. Assigning State here also fills StateString, so StateString needs no
    /// separate initialisation.
    /// </summary>
    public TestPhaseViewModel(InstallationVerifierTestPhaseDto installationVerifierTestPhaseDto)
    {
        StepId = installationVerifierTestPhaseDto.StepId;
        StepType = installationVerifierTestPhaseDto.StepType;
        Order = installationVerifierTestPhaseDto.Order;
        State = installationVerifierTestPhaseDto.State;
        Progress = installationVerifierTestPhaseDto.Progress;
        IsIndeterminateProgress = installationVerifierTestPhaseDto.IsIndeterminateProgress;
    }

    /// <summary>
    /// Get-only, so Update cannot change which step this view model describes, and Name depends
    /// only on this value.
    /// </summary>
    public InstallationVerifierStepTypeId StepId { get; }

    public InstallationVerifierStepType StepType
    {
        get => Get<InstallationVerifierStepType>();
        set => Set(value);
    }

    /// <summary>
    /// Computed from StepId on every read and not stored through Set.
    /// </summary>
    public string Name => ToName(StepId);

    public int Order
    {
        get => Get<int>();
        set => Set(value);
    }

    public bool IsIndeterminateProgress
    {
        get => Get<bool>();
        set => Set(value);
    }

    public InstallationVerifierState State
    {
        get => Get<InstallationVerifierState>();
        set
        {
            // The value is stored before the mapping below runs. An unmapped state is therefore
            // kept, even though the exception below still reaches whoever assigned it.
            Set(value);

            switch (value)
            {
                case InstallationVerifierState.Ready:
                    StateString = Resources.InstallationVerifier_State_Ready;
                    break;
                case InstallationVerifierState.Preparing:
                    StateString = Resources.InstallationVerifier_State_Preparing;
                    break;
                case InstallationVerifierState.Running:
                    StateString = Resources.InstallationVerifier_State_Running;
                    break;
                case InstallationVerifierState.Deploying:
                    StateString = Resources.InstallationVerifier_State_Deploying;
                    break;
                case InstallationVerifierState.Canceling:
                    StateString = Resources.InstallationVerifier_State_Canceling;
                    break;
                case InstallationVerifierState.Canceled:
                    StateString = Resources.InstallationVerifier_State_Canceled;
                    break;
                case InstallationVerifierState.Passed:
                    StateString = Resources.InstallationVerifier_State_Passed;
                    break;
                case InstallationVerifierState.NotPassed:
                    StateString = Resources.InstallationVerifier_State_NotPassed;
                    break;
                case InstallationVerifierState.Cleaning:
                    StateString = Resources.InstallationVerifier_State_Cleaning;
                    break;
                // The Unknown state uses the same generic unknown text as the Unknown step name.
                case InstallationVerifierState.Unknown:
                    StateString = Resources.Unknown;
                    break;
                case InstallationVerifierState.Report:
                    StateString = Resources.InstallationVerifier_State_Report;
                    break;
                case InstallationVerifierState.Failed:
                    StateString = Resources.InstallationVerifier_State_Failed;
                    break;
                case InstallationVerifierState.Pending:
                    StateString = Resources.InstallationVerifier_State_Pending;
                    break;
                // Any value not listed throws, so the constructor and Update also throw for a DTO
                // carrying such a state.
                default:
                    throw new ArgumentOutOfRangeException(value.ToString());
            }
        }
    }

    public string StateString
    {
        get => Get<string>();
        set => Set(value);
    }

    public int Progress
    {
        get => Get<int>();
        set => Set(value);
    }

    /// <summary>
    /// Refreshes only progress, state and the indeterminate flag; step type and order keep their
    /// constructor values.
    /// </summary>
    public void Update(InstallationVerifierTestPhaseDto dto)
    {
        Progress = dto.Progress;
        // Assigning State here also refreshes StateString.
        State = dto.State;
        IsIndeterminateProgress = dto.IsIndeterminateProgress;
    }

    /// <summary>
    /// Maps each listed step id to its localized title; Unknown uses the shared unknown resource
    /// text.
    /// </summary>
    private static string ToName(InstallationVerifierStepTypeId stepId)
    {
        switch (stepId)
        {
            case InstallationVerifierStepTypeId.Prepare:
                return Resources.InstallationVerifier_Step_Prepare;
            case InstallationVerifierStepTypeId.Initialize:
                return Resources.InstallationVerifier_Step_Initialize;
            case InstallationVerifierStepTypeId.Normal:
                return Resources.InstallationVerifier_Step_TestNormalConditions;
            case InstallationVerifierStepTypeId.LowLight:
                return Resources.InstallationVerifier_Step_TestLowLightConditions;
            case InstallationVerifierStepTypeId.Stress:
                return Resources.InstallationVerifier_Step_StressTest;
            case InstallationVerifierStepTypeId.CleanUp:
                return Resources.InstallationVerifier_Step_CleanUp;
            case InstallationVerifierStepTypeId.CreateReport:
                return Resources.InstallationVerifier_Step_CreateReport;
            case InstallationVerifierStepTypeId.Unknown:
                return Resources.Unknown;
        }

        // Unlike the State setter, any step id not listed above falls back to the fixed text N/A
        // instead of throwing.
        return "N/A";
    }
}
