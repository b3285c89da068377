/*
 * Pairs the encrypted MyTelvonexSid with its expiry time. The sid can be replaced later, but the
 * expiry is set only by the constructor. MyTelvonexSidIsNull asks EncryptedStringHelper whether
 * the sid holds null.
 */
using System;
using CA.Core.Security.Cryptography;
using Client.Common.SecureRemoteAccessV2.Private;

namespace Client.Common.SecureRemoteAccessV2.SignIn
{
    public class MyTelvonexSecurityIdentifier
    {
        public MyTelvonexSecurityIdentifier(EncryptedString myTelvonexSid, DateTime expiryDate)
        {
            MyTelvonexSid = myTelvonexSid;
            ExpiryDate = expiryDate;
        }

        public EncryptedString MyTelvonexSid { get; set; }

        public DateTime ExpiryDate { get; private set; }

        public bool MyTelvonexSidIsNull() => EncryptedStringHelper.HoldsNull(MyTelvonexSid);
    }
}
