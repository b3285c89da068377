namespace CA.Core.Certificates
{
    public static class CertificateSubjectAlternativeNameParser
    {
        /// <summary>
        /// The name in one entry of a formatted subject alternative name extension, for DNS names
        /// ("DNS Name=host", "DNS:host") and IP addresses ("IP Address=10.0.0.1", "IP:10.0.0.1");
        /// null for any other kind of entry.
        /// </summary>
        public static string ParseSanEntryOrDefault(string entry)
        {
            if (string.IsNullOrWhiteSpace(entry))
            {
                return null;
            }

            var separator = entry.IndexOfAny(new[] { '=', ':' });
            if (separator <= 0)
            {
                return null;
            }

            var kind = entry.Substring(0, separator).Trim();
            var value = entry.Substring(separator + 1).Trim();
            switch (kind)
            {
                case "DNS Name":
                case "DNS":
                case "IP Address":
                case "IP":
                    return value.Length == 0 ? null : value;
                default:
                    return null;
            }
        }
    }
}
