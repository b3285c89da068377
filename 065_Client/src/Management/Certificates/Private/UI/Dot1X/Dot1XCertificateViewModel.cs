/*
 * Bindable row for one certificate in the Dot1X summary, taking all four values as strings and
 * storing them through the ViewModelBase Get/Set pair.
 */
using System;
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.Certificates.Private.UI.Dot1X
{
    public class Dot1XCertificateViewModel : ViewModelBase, IFilterable
    {
        public Dot1XCertificateViewModel(string issuedBy, string issuedTo, string validTo, string serverName)
        {
            IssuedBy = issuedBy;
            IssuedTo = issuedTo;
            ValidTo = validTo;
            ServerName = serverName;
        }

        public string IssuedBy
        {
            get { return Get<string>(); }
            set { Set(value);}
        }

        public string IssuedTo
        {
            get { return Get<string>(); }
            set { Set(value);}
        }

        public string ValidTo
        {
            get { return Get<string>(); }
            set { Set(value);}
        }

        public string ServerName
        {
            get { return Get<string>(); }
            set { Set(value);}
        }

        /// <summary>
        /// Only IssuedBy, IssuedTo and ValidTo are offered for filtering. ServerName is left out,
        /// so filter text that appears only in the server name does not match this row.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            List<Object> list = new List<Object>();
            list.AddRange(new object[] { IssuedBy, IssuedTo, ValidTo });
            return list.ToArray();

        }
    }
}
