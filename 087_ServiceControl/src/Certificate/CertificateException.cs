/*
 * Exception type for certificate errors, created with or without a message.
 */
using System;

namespace ServiceControl.Certificate
{
    public class CertificateException : Exception
    {
        public CertificateException()
        {
        }
        
        public CertificateException(string message) : base(message)
        {
        }
    }
}
