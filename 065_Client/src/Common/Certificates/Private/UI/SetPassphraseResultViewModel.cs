/*
 * Builds the rows of the passphrase result dialog, one row per ID in parameters.ServerIds, in that
 * order. Server names come from a lookup over all known server information. Outcome text comes
 * from a second lookup, built from the reported results and keyed by Guid. An ID missing from the
 * name lookup gets the localised unknown-server text, and an ID missing from the result lookup
 * gets an empty description. Both lookups must be assigned before BuildResultList runs, because it
 * reads them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Services.Certificates;

namespace Client.Common.Certificates.Private.UI
{
    public class SetPassphraseResultViewModel : DialogViewModelBase, ISetPassphraseResultViewModel
    {
        private readonly Dictionary<ServerId, ServerInformation> serverInformationLookup;
        private readonly Dictionary<Guid, CertificateAuthorityPassphraseSetResultDto> resultLookup;

        public SetPassphraseResultViewModel(IServerInformationService serverInformationService, SetPassphraseResultViewModelParameters parameters)
        {
            Results = new ObservableCollection<SetPassphraseResultRowViewModel>();
            // ToDictionary throws ArgumentException if two server information entries share a
            // ServerId.
            serverInformationLookup = serverInformationService.GetAllServerInformation().ToDictionary(x => x.ServerId, x => x);

            // Results are keyed by their Guid ServerId; duplicate IDs in parameters.Results make
            // ToDictionary throw.
            resultLookup = parameters.Results.ToDictionary(x => x.ServerId, x => x);
            BuildResultList(parameters);
        }

        public ObservableCollection<SetPassphraseResultRowViewModel> Results { get => Get<ObservableCollection<SetPassphraseResultRowViewModel>>(); private set => Set(value); }

        private void BuildResultList(SetPassphraseResultViewModelParameters parameters)
        {
            foreach (var serverId in parameters.ServerIds)
            {
                var serverName = Properties.Resources.CertificateManagement_SetPassphraseResultDialog_UnknownServer;
                var description = "";

                if (serverInformationLookup.ContainsKey(serverId))
                {
                    serverName = serverInformationLookup[serverId].Name;
                }

                // ServerId is cast to Guid here because the result lookup is keyed by Guid, while
                // the name lookup uses ServerId directly.
                if (resultLookup.ContainsKey((Guid)serverId))
                {
                    description = MapDescription(resultLookup[(Guid)serverId].Result);
                }

                // A row is added even when both lookups miss; an unknown ID yields the
                // unknown-server text with an empty description.
                Results.Add(new SetPassphraseResultRowViewModel(serverName, description));
            }
        }

        private string MapDescription(PassphraseResultDto result)
        {
            switch (result)
            {
                case PassphraseResultDto.Saved:
                    return Properties.Resources.CertificateManagement_SetPassphraseResultDialog_Saved;
                case PassphraseResultDto.AlreadyExists:
                    return Properties.Resources.CertificateManagement_SetPassphraseResultDialog_AlreadyExists;
                case PassphraseResultDto.MissingCertificateAuthority:
                    return Properties.Resources.CertificateManagement_SetPassphraseResultDialog_MissingCertificateAuthority;
                case PassphraseResultDto.CertificateAuthorityValidationError:
                    return Properties.Resources.CertificateManagement_SetPassphraseResultDialog_CertificateAuthorityValidationError;
                case PassphraseResultDto.UnknownError:
                    return Properties.Resources.CertificateManagement_SetPassphraseResultDialog_UnknownError;
                default:
                    // Any value other than the five handled ones throws. The exception escapes
                    // BuildResultList and the constructor, so the whole dialog fails to build.
                    throw new ArgumentOutOfRangeException(nameof(result), result, null);
            }
        }
    }
}
