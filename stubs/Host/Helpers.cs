// A stand-in of the host platform's helpers that the plug-in calls: the event log, which here writes each
// entry as a line on standard error, and the decryption of the settings' secrets, with a key of its own.
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Web.Script.Serialization;
using Maritz.MMS.Entities.Performance;
using Maritz.MMS.Entities.Performance.Interfaces;

namespace MarsFramework.Helpers
{
    /// <summary>
    /// Writes the plug-in's log entries and events as lines on standard error.
    /// </summary>
    public static class EventServiceHelper
    {
        private static readonly Dictionary<string, int> serviceIds = new Dictionary<string, int>();

        public static void MakeLogEntry(string title, IEvent iEvent, Exception exception, string applicationName, Severity severity)
        {
            Write(severity, title, iEvent, applicationName, exception.ToString());
        }

        public static void MakeLogEntry(string title, IEvent iEvent, string applicationName, object message, Severity severity)
        {
            Write(severity, title, iEvent, applicationName, message as string ?? new JavaScriptSerializer().Serialize(message));
        }

        public static void CreateEvent(MMSEvent mmsEvent)
        {
            Console.Error.WriteLine("[event] {0} service {1} transaction {2} mode {3}", mmsEvent.EventID, mmsEvent.ServiceID, mmsEvent.TransactionID, mmsEvent.Mode);
        }

        /// <summary>
        /// Gives each service code a number of its own, the same one every time it is asked for.
        /// </summary>
        public static int GetServiceIdFromServiceCode(string serviceCode)
        {
            lock (serviceIds)
            {
                if (!serviceIds.TryGetValue(serviceCode, out int serviceId))
                {
                    serviceId = serviceIds.Count + 1;
                    serviceIds.Add(serviceCode, serviceId);
                }
                return serviceId;
            }
        }

        private static void Write(Severity severity, string title, IEvent iEvent, string applicationName, string message)
        {
            Console.Error.WriteLine("[{0}] {1} ({2}, transaction {3}): {4}", severity, title, applicationName, iEvent?.TransactionID, message);
        }
    }
}

namespace MarsFramework.Cryptography
{
    /// <summary>
    /// Decrypts the secrets that the settings hold encrypted, with the stand-in's own AES key and IV.
    /// </summary>
    public static class AESEncryptionDecryption
    {
        private static readonly byte[] key = Convert.FromBase64String("FR2B4434vliv2g2HowBinoT+TArCLB8i47qQImGlL48=");
        private static readonly byte[] iv = Convert.FromBase64String("mZ4C7kfDPg0UI+hnGLR21w==");

        public static string DecryptStringFromBytes_Aes(byte[] cipherText)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(key, iv))
            using (MemoryStream stream = new MemoryStream(cipherText))
            using (CryptoStream cryptoStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Read))
            using (StreamReader reader = new StreamReader(cryptoStream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
