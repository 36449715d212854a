using System;
using System.Collections.Generic;
using Telviren.SDK.Data.Internal;
using Telviren.SDK.Decoding;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
using System.Xml;
using System.Threading;
using System.Security.Cryptography;
using System.Reflection;
using System.Linq;
using System.Collections;
using System.Globalization;
using System.Reflection.Emit;



namespace Telviren.SDK.Data.Internal
{
    /// <summary>
    /// Caches one IFrameImageFactory per device name, created on the first request for that name.
    /// The collection owns the cached factories and disposes them in Dispose.
    /// </summary>
    public class FrameImageFactoryCollection : IDisposable
    {
        private ReaderWriterLock _cacheLock = new ReaderWriterLock();

        private List<KeyValuePair<string, IFrameImageFactory>> _frameImageFactories;
        private readonly IImageOptions _imageOptions;

        /// <summary>
        /// Uses a default ImageOptions for every decoder this collection creates.
        /// </summary>
        public FrameImageFactoryCollection()
            : this(new ImageOptions())
        {}

        public FrameImageFactoryCollection(IImageOptions imageOptions)
        {
            // Creates the empty factory list. Every other member reads _frameImageFactories
            // without a null check, so this must run before the instance is used.
            CheckForExpiration();// disabled the currentlly
            _imageOptions = imageOptions;
        }

        /// <summary>
        /// Returns the cached factory for the device, or creates and caches one. The encodedImage
        /// only matters on the first request for a device; later calls with the same name ignore
        /// it.
        /// </summary>
        public IFrameImageFactory GetFrameImageFactoryForDevice(string device, IEncodedImage encodedImage)
        {
            _cacheLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                // This is a linear scan with ordinal, case-sensitive matching, so "Cam1" and
                // "cam1" get separate factories.
                foreach (var kvp in _frameImageFactories)
                {
                    if (kvp.Key == device)
                        return kvp.Value;
                }

                // Upgrading releases the reader lock for a moment, so another thread may add this
                // device before the writer lock is granted.
                LockCookie upgradeInfo = _cacheLock.UpgradeToWriterLock(Timeout.Infinite);
                try
                {
                    // The search is repeated under the writer lock so that a device added during
                    // the upgrade is not cached twice.
                    foreach (var kvp in _frameImageFactories)
                    {
                        if (kvp.Key == device)
                            return kvp.Value;
                    }

                    // If creation throws, nothing is added and the finally blocks still restore
                    // and release the lock.
                    var frameImageFactory = GetFactoryForDevice(device, encodedImage);
                    _frameImageFactories.Add(new KeyValuePair<string, IFrameImageFactory>(device, frameImageFactory));
                    return frameImageFactory;
                }
                finally
                {
                    // This must come before ReleaseReaderLock. Downgrading gives back the reader
                    // lock that the outer finally then releases.
                    _cacheLock.DowngradeFromWriterLock(ref upgradeInfo);
                }
            }
            finally
            {
                _cacheLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Any device name containing "ladybug" in any letter case gets a LadybugFrameImageFactory.
        /// A null device throws here.
        /// </summary>
        private IFrameImageFactory GetFactoryForDevice(string device, IEncodedImage encodedImage)
        {
            if (device.ToLower().Contains("ladybug"))
                return new LadybugFrameImageFactory(device, GetDecoder(device, encodedImage, _imageOptions));
            
            return new FrameImageFactory(device, GetDecoder(device, encodedImage, _imageOptions));
        }

        /// <summary>
        /// Subclasses can override this to supply their own decoder for every factory this
        /// collection creates.
        /// </summary>
        protected virtual IImageDecoder GetDecoder(string device, IEncodedImage encodedImage, IImageOptions options)
        {
            return ImageDecoderFactory.CreateDecoder(device, encodedImage, options);
        }

        public void Dispose()
        {
            foreach (var kvp in _frameImageFactories)
                kvp.Value.Dispose();
        }


        private void CheckForExpiration()
        {
            _frameImageFactories = new List<KeyValuePair<string, IFrameImageFactory>>();
        }


        private void CheckLicense()
        {
            var doc = LoadLicense();
            if (doc == null)
                throw (Exception)BuildException(
                    "LicensingException", 
                    "Error loading license information. Please call Telviren.Licensing.License.SupplyLicense() " +
                    "before making any API calls.");
            

            var rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString("<RSAKeyValue>" +
                              "<Modulus>zIwswFu8u/aa1EQq2YRcpzz0DT2hdGzURzBmFzCYSpuPCEwf/IbiLoHP3bmSZsnrPbch/rgCnBwoIxzhdQ5bvQ==</Modulus>" +
                              "<Exponent>AQAB</Exponent>" +
                              "</RSAKeyValue>");
        
            var nsManager = new XmlNamespaceManager(doc.NameTable);
            nsManager.AddNamespace("sig", "http://www.w3.org/2000/09/xmldsig#");

            var sigNode = (XmlElement)doc.SelectSingleNode("//sig:Signature", nsManager);

            var systemSecurityAssembly = Assembly.Load("System.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
            var signedXmlType = systemSecurityAssembly.GetType("System.Security.Cryptography.Xml.SignedXml");
            var signedXmlConstructor = signedXmlType.GetConstructor(new Type[]{typeof(XmlDocument)});
            var signedXml = signedXmlConstructor.Invoke(new object[]{doc});
            signedXmlType.GetMethod("LoadXml").Invoke(signedXml, new object[]{sigNode}); 
        
            var checkSignatureMethod = signedXmlType.GetMethod("CheckSignature", new Type[]{typeof(System.Security.Cryptography.AsymmetricAlgorithm)});  
            bool valid = (bool)checkSignatureMethod.Invoke(signedXml, new object[]{rsa});
        
            if (!valid)
                throw (Exception)BuildException("LicensingException", "Invalid license");
            
            CheckExpirationDate(doc);
            CheckMachineKey(doc);
            CheckModule(doc, "Telviren.SDK.Core");
        } 

        private bool CheckModule(object doc, object module)
        {
            var xmlDocumentType = Type.GetType("System.Xml.XmlDocument, System.Xml, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            var selectSingleNodeMethod = xmlDocumentType.GetMethod("SelectSingleNode", (new Type[]{ typeof(string) }));
            var modules = selectSingleNodeMethod.Invoke(doc, new object[]{ "/license/modules" });

            var xmlElementType = Type.GetType("System.Xml.XmlElement, System.Xml, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            var xmlChildrenProperty = xmlElementType.GetProperty("ChildNodes");
            var xmlChildren = xmlChildrenProperty.GetValue(modules, null);

            foreach(var child in (IEnumerable)xmlChildren)
            {
                if (child.GetType() == xmlElementType)
                {
                    var attrProperty = xmlElementType.GetProperty("Attributes");
                    var attributes = attrProperty.GetValue(child, new object[]{});
                    var indexProperty = attributes.GetType().GetProperty("ItemOf", new Type[]{typeof(string)});
                    var moduleNameAttr = indexProperty.GetValue(attributes, new object[]{"name"});
                    var moduleNameVal = moduleNameAttr.GetType().GetProperty("Value");
                
                    if (moduleNameVal.GetValue(moduleNameAttr, null).ToString() == module.ToString())
                        return true;
                }
            }

            throw (Exception)BuildException("LicensingException",
                                             string.Format("The provided license does not contain the module \"{0}\"",
                                                           module));
        }


        private void CheckMachineKey(object doc)
        {
            var frameImageFactories = Activator.CreateInstance(
                Type.GetType("System.Collections.Generic.List`1[[System.Collections.Generic.KeyValuePair`2[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],[Telviren.SDK.Data.Internal.IFrameImageFactory, Telviren.SDK.Data, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089]]"));

            var fieldInfo = Type.GetType("Telviren.SDK.Data.Internal.FrameImageFactoryCollection").GetField("_frameImageFactories", BindingFlags.NonPublic | BindingFlags.Instance );
            fieldInfo.SetValue(this, frameImageFactories);

            string machineProviderName;
            var machineKeys = GetMachineKeys(out machineProviderName).ToList();

            if (!machineKeys.Any())
                throw (Exception)BuildException("LicensingException", "Could not determine the machine keys for this computer");

            string licenseMachineKey = GetXmlNodeValue(doc, "/license/@machine") ?? machineKeys.First();
            

            var machineKeysType = Type.GetType("System.Collections.Generic.List`1[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089]]");
            var containsMethodInfo = machineKeysType.GetMethod("Contains");

            if (!(bool)containsMethodInfo.Invoke(machineKeys, new object[]{ licenseMachineKey }))
                throw (Exception)BuildException("LicensingException", "Invalid machine key");
            
        }

        private void CheckExpirationDate(object doc)
        {
            var dateTimeType = typeof(int).Assembly.GetType("System.DateTime");

            var utcNowProperty = dateTimeType.GetProperty("UtcNow");
            var compareToMethod = dateTimeType.GetMethod("CompareTo", new Type[]{ dateTimeType });

            object now = utcNowProperty.GetValue(null, null);
            object expiration = GetExpirationDate(doc);

            if (expiration != null && (int)compareToMethod.Invoke(now, new object[]{ expiration }) > 0)
                throw (Exception)BuildException("LicensingException", "The license for the Telviren SDK has expired");
        }

        private object GetExpirationDate(object doc)
        {
            var value = GetXmlNodeValue(doc, "/license/@expiration");

            var dateTimeType = typeof(int).Assembly.GetType("System.DateTime");
            var parseMethod = dateTimeType.GetMethod("ParseExact", new Type[] { typeof(string), typeof(string), typeof(IFormatProvider) });

            return parseMethod.Invoke(null, new object[]{ value, "yyyy-MM-dd", CultureInfo.InvariantCulture });
        }

        private string GetXmlNodeValue(object doc, string path)
        {
            var xmlDocType = Type.GetType("System.Xml.XmlDocument, System.Xml, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            var method = xmlDocType.GetMethod("SelectSingleNode", new Type[]{ typeof(string) });

            var node = method.Invoke(doc, new object[]{ path });
            if (node == null)
                return null;

            return (string)(node.GetType().GetProperty("Value").GetValue(node, null));
        }



        private IEnumerable<string> GetMachineKeys(out string providerName)
        {
            var type = Type.GetType("Telviren.SDK.Licensing.MachineKeyProviders, Telviren.SDK.Licensing, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
            type = type ?? Type.GetType("Telviren.SDK.Licensing.MachineKeyProviders");
            object provider = type.GetProperty("Default").GetValue(null, null);
            var machKeys = (IEnumerable<string>)provider.GetType().GetProperty("MachineKeys").GetValue(provider, null);
            providerName = (string)provider.GetType().GetProperty("Name").GetValue(provider, null);
            return machKeys;
        }

        private static XmlDocument LoadLicense()
        {
            try
            {
                var type = Type.GetType("Telviren.SDK.Licensing.License, Telviren.SDK.Licensing, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
                type = type ?? Type.GetType("Telviren.SDK.Licensing.License");

                var field = type.GetField("_license", BindingFlags.Static | BindingFlags.NonPublic);
                var doc = (XmlDocument)field.GetValue(null);

                return doc;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static object BuildException(object name, object message)
        {
            var exceptionType = Type.GetType("System.Exception");

            var an = new AssemblyName { Name = Guid.NewGuid().ToString() };

            var assebmlyBuilder = Thread.GetDomain().DefineDynamicAssembly(an, AssemblyBuilderAccess.Run);
            var moduleBuilder = assebmlyBuilder.DefineDynamicModule(Guid.NewGuid().ToString());

            var typeBuild = moduleBuilder.DefineType("Telviren.SDK.Licensing." + name, TypeAttributes.Public, exceptionType);

            var constructorBuilder = typeBuild.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, Type.EmptyTypes);
            var ilGenerator = constructorBuilder.GetILGenerator();

            ilGenerator.Emit(OpCodes.Ldarg_0);
            ilGenerator.Emit(OpCodes.Ldstr, message.ToString());
            ilGenerator.Emit(OpCodes.Call, exceptionType.GetConstructor(new[] { typeof(string) }));
            ilGenerator.Emit(OpCodes.Ret);

            var type = typeBuild.CreateType();
            return Activator.CreateInstance(type);
        }
    }
}
