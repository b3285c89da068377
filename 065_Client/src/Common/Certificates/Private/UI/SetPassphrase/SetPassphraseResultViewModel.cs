/*
 * Builds the rows of the set-passphrase result dialog: one row per requested server ID, in the
 * order the IDs are given. Each row pairs the server's display name with a localized description
 * of its result. Names and results are looked up in two dictionaries built once in the
 * constructor, from the server information service and from the result list.
 */
using Telvonex.UI.Mvvm;
using System.Collections.ObjectModel;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.Certificates;
using static Client.Properties.Resources;

namespace Client.Common.Certificates.Private.UI.SetPassphrase
{
    public class SetPassphraseResultViewModel : DialogViewModelBase, ISetPassphraseResultViewModel
    {
        /// <summary>
        /// Holds every server the information service knows about, so servers that were not
        /// requested are simply never read.
        /// </summary>
        private readonly Dictionary<ServerId, ServerInformation> serverInformationLookup;
        /// <summary>
        /// Keyed by each result DTO's ServerId; ToDictionary throws if two results name the same
        /// server.
        /// </summary>
        private readonly Dictionary<Guid, CertificateAuthorityPassphraseSetResultDto> resultLookup;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetPassphraseResultViewModel"/> class.
        /// </summary>
        /// <param name="serverInformationService">For retrieving server information.</param>
        /// <param name="parameters">The parameters defining the result of the dialog.</param>
        public SetPassphraseResultViewModel(IServerInformationService serverInformationService, SetPassphraseResultViewModelParameters parameters)
        {
            Results = new ObservableCollection<SetPassphraseResultRowViewModel>();
            // Throws if the service reports the same ServerId twice.
            serverInformationLookup = serverInformationService.GetAllServerInformation()
                .ToDictionary(x => x.ServerId, x => x);
            resultLookup = parameters.Results.ToDictionary(x => x.ServerId, x => x);
            BuildResultList(parameters);
        }

        public ObservableCollection<SetPassphraseResultRowViewModel> Results
        {
            get => Get<ObservableCollection<SetPassphraseResultRowViewModel>>()!;
            private set => Set(value);
        }

        private void BuildResultList(SetPassphraseResultViewModelParameters parameters)
        {
            // Only add servers that we were told to.
            foreach (var serverId in parameters.ServerIds)
            {
                // A server that is not known to the service shows the unknown-server text. A
                // server with no result gets an empty description, so its row shows a blank status
                // instead of being left out.
                var serverName = CertificateManagement_SetPassphraseResultDialog_UnknownServer;
                var description = "";
                if (serverInformationLookup.TryGetValue(serverId, out var serverInfo))
                {
                    serverName = serverInfo.Name;
                }

                if (resultLookup.ContainsKey(serverId))
                {
                    description = MapDescription(resultLookup[serverId].Result);
                }

                Results.Add(new SetPassphraseResultRowViewModel(serverName, description));
            }
        }

        /// <summary>
        /// An enum value without a mapping throws ArgumentOutOfRangeException, which escapes from
        /// the constructor through BuildResultList.
        /// </summary>
        private string MapDescription(PassphraseResultDto result)
        {
            return result switch
            {
                PassphraseResultDto.UserAddedPassphrase => CertificateManagement_SetPassphraseResultDialog_Saved,
                PassphraseResultDto.AlreadyExisted => CertificateManagement_SetPassphraseResultDialog_AlreadyExists,
                PassphraseResultDto.MissingCertificateAuthority => CertificateManagement_SetPassphraseResultDialog_MissingCertificateAuthority,
                PassphraseResultDto.CertificateAuthorityValidationError => CertificateManagement_SetPassphraseResultDialog_CertificateAuthorityValidationError,
                PassphraseResultDto.UnknownError => CertificateManagement_SetPassphraseResultDialog_UnknownError,
                _ => throw new ArgumentOutOfRangeException(nameof(result), result, null)
            };
        }
    }
}
