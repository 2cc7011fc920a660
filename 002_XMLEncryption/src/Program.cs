using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.IO;

namespace XML_Encryption {
    class Program {
        static void Main(string[] args) {
            // Load a source XML document.
            XmlDocument xmlDoc = new XmlDocument();
            // The relative paths resolve against the working directory, not the executable.
            xmlDoc.Load(@"..\..\SecretRecipe.xml");

            // Create an EncryptedXml object.
            EncryptedXml eXml = new EncryptedXml(xmlDoc);

            RSA key = new RSACryptoServiceProvider();

            // Write the RSA key to a disk file.
            using (StreamWriter writer = new StreamWriter(@"..\..\RSASharedKey.xml"))
                writer.WriteLine(key.ToXmlString(true));

            // Create the session key used to encrypt the data.
           RijndaelManaged sessionKey = new RijndaelManaged();
           // Setting KeySize regenerates the key, so Key is read only after this line. The 256-bit
           // size matches the AES-256 method URL on the EncryptedData.
           sessionKey.KeySize = 256;

            // Encrypt the session key and add it to an EncryptedKey element.
            EncryptedKey encKey = new EncryptedKey();

            // Passing false selects PKCS#1 v1.5 padding rather than OAEP. That matches the RSA15
            // method declared below.
            byte [] encryptedKey = 
                EncryptedXml.EncryptKey(sessionKey.Key, key, false);
            
            encKey.CipherData = new CipherData(encryptedKey);

            encKey.EncryptionMethod = 
                new EncryptionMethod(EncryptedXml.XmlEncRSA15Url); 

            // Create a KeyInfoName element that names
            // the RSA key used to encrypt the session key.
            KeyInfoName keyInfoData = new KeyInfoName();
            // This value must match the name passed to AddKeyNameMapping both here and in the
            // decrypt step.
            keyInfoData.Value = "shared-key";

            // Add the key name to the KeyInfo
            // element of the EncryptedKey element.
            encKey.KeyInfo.AddClause(keyInfoData);

            // This name must equal the KeyInfoName value above. DecryptDocument finds the RSA key
            // for the EncryptedKey by this string.
            eXml.AddKeyNameMapping("shared-key", key);

            // Find the element that is to be
            // encrypted.
            XmlElement elementToEncrypt = xmlDoc.SelectSingleNode("/SecretRecipe/Ingredients") as XmlElement;

            // Encrypt the element with the session key.
            byte[] encryptedElement   =  eXml.EncryptData(elementToEncrypt,
                sessionKey, false);

            EncryptedData encData = new EncryptedData();
            encData.CipherData = new CipherData(encryptedElement);
            // The Element type makes decryption replace the whole Ingredients element, not just
            // its content.
            encData.Type = EncryptedXml.XmlEncElementUrl;

            encData.EncryptionMethod = 
                new EncryptionMethod(EncryptedXml.XmlEncAES256Url); 

            // Add the encrypted session key to the
            // KeyInfo element of the encrypted data.
            encData.KeyInfo.AddClause(new KeyInfoEncryptedKey(encKey));

            // Create the SignedXml element
            SignedXml signedXml = new SignedXml(xmlDoc);

            // Specify the signing key
            signedXml.SigningKey = key;

            // Create a reference to be signed and specify
            // enveloped signature transform
            Reference reference = new Reference("");
            // The signature is computed and appended before the ingredients are encrypted, so it
            // covers the plaintext document. The enveloped transform leaves the Signature element
            // out of its own digest. After decryption the content matches what was signed again.
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());

            // Add reference to signed XML object
            signedXml.AddReference(reference);

            // Compute the signature
            signedXml.ComputeSignature();

            // Append signature XML to main document.
            xmlDoc.DocumentElement.AppendChild(signedXml.GetXml());

            // Replace the data with the encrypted data.
            EncryptedXml.ReplaceElement(elementToEncrypt,
                encData, false);

            // Write out the encrypted document
            using (StreamWriter writer = new StreamWriter(@"..\..\EncryptedRecipe.xml"))
                writer.WriteLine(xmlDoc.OuterXml);

            // The file opens in whatever program is associated with .xml.
            OpenDocument(@"..\..\EncryptedRecipe.xml");

            // Create a new RSA key.  In a real application, 
            // you would set the private key.
            key = new RSACryptoServiceProvider();

            // Read the RSA key from a disk file.
            using (StreamReader reader = new StreamReader(@"..\..\RSASharedKey.xml"))
                key.FromXmlString(reader.ReadLine());

            // This wraps the same document, which now holds the encrypted element. The key-name
            // mapping has to be added again on this new object.
            eXml = new EncryptedXml(xmlDoc);
            // Add the key to the EncryptedXml object.

            eXml.AddKeyNameMapping("shared-key", key);

            // Mono's CryptoConfig knows no XML Encryption URLs, so EncryptedXml could not create
            // the AES-256 algorithm named on the EncryptedData without this mapping.
            CryptoConfig.AddAlgorithm(typeof(RijndaelManaged), EncryptedXml.XmlEncAES256Url);

            // Decrypt the document using the mapped RSA key.
            eXml.DecryptDocument();

            // Write out the decrypted document.
            using (StreamWriter writer = new StreamWriter(@"..\..\DecryptedRecipe.xml"))
                writer.WriteLine(xmlDoc.OuterXml);
            OpenDocument(@"..\..\DecryptedRecipe.xml");
        }

        // On Unix Process.Start does not hand a document to its program, so xdg-open does; it is
        // waited for so the two documents open in order.
        static void OpenDocument(string path) {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("xdg-open", path.Replace('\\', '/')).WaitForExit();
            else
                Process.Start(path);
        }
    }
}
