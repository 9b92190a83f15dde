/*
 * Loads an assembly by file path or by name, finds its exported public methods marked with
 * ClientFunctionAttribute, and registers each one that binds to the ClientFunctionCall delegate as
 * a ClientFunction keyed by its URI. The constructor runs the whole scan at once, so a loader is
 * either fully populated or throws during construction. Afterwards FunctionUris lists the
 * registered URIs and CreateFunction looks one up. The attribute class also offers Get, which
 * returns a method's attribute with Method and Type filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Garratia.Rdf
{
    public class ClientFunctionLoader
    {
        public string AssemblyName { get; private set; }
        /// <summary>
        /// Keyed by the attribute's URI value; if two methods declare the same URI, the one scanned
        /// later replaces the earlier one.
        /// </summary>
        private Dictionary<RdfUri, ClientFunction> _functions = new Dictionary<RdfUri, ClientFunction>();
        public ClientFunctionLoader(string assemblyName)
        {
            if (string.IsNullOrEmpty(assemblyName))
            {
                throw new ArgumentNullException("Assembly name must be specified");
            }
            AssemblyName = assemblyName;

            // Loading happens inside the constructor, so a failed assembly load surfaces as an
            // exception from the constructor call.
            this.Load();
        }

        /// <summary>
        /// IsPathRooted can throw on malformed input; that case falls back to false, so the string
        /// is treated as an assembly name rather than a path.
        /// </summary>
        private bool IsFilePath
        {
            get 
            {
                try
                {
                    return System.IO.Path.IsPathRooted(this.AssemblyName);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        private void Load()
        {
            Assembly funcAssembly;
            try
            {
                // A rooted path goes to LoadFrom; anything else is resolved as an assembly display
                // name by Assembly.Load.
                if (IsFilePath)
                {
                    funcAssembly = Assembly.LoadFrom(this.AssemblyName);
                }
                else
                {
                    funcAssembly = Assembly.Load(this.AssemblyName);
                }
            }
            catch (Exception ex)
            {
                // The load error is kept as the inner exception, and the message names the
                // assembly that failed.
                throw new Exception(string.Format("Failed to load SPARQL extension function assembly. {0}", this.AssemblyName), ex);
            }
            Type[] expTypes = funcAssembly.GetExportedTypes();
            foreach (Type type in expTypes)
            {
                foreach (MethodInfo mi in type.GetMethods())
                {
                    // Inherited attributes are not looked up, and AllowMultiple is false, so the
                    // length check passes only for methods that carry the attribute directly.
                    object[] attribs = mi.GetCustomAttributes(typeof(ClientFunctionAttribute), false);
                    if (attribs != null && attribs.Length == 1)
                    {
                        ClientFunctionAttribute cfa = attribs[0] as ClientFunctionAttribute;
                        // Both a URI and a binding pattern are required; a method missing either
                        // is skipped without any error.
                        if (!string.IsNullOrEmpty(cfa.Uri.Value) && !string.IsNullOrEmpty(cfa.BindingPattern))
                        {
                            try
                            {
                                // Because throwOnBindFailure is false, a method whose signature
                                // does not match ClientFunctionCall yields null and is skipped;
                                // any other exception is swallowed by the empty catch.
                                ClientFunctionCall cfc = Delegate.CreateDelegate(typeof(ClientFunctionCall), mi, false) as ClientFunctionCall;
                                
                                if (cfc != null)
                                {
                                    _functions[(RdfUri)cfa.Uri.Value] = new ClientFunction(cfc, cfa.Aggregate, cfa.Deterministic, cfa.BindingPattern, cfa.CostFactor, cfa.ValueGenerating, null);
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                }
            }
        }
        public RdfUri[] FunctionUris {
            get
            {
                return _functions.Keys.ToArray();
            }
        }
        /// <summary>
        /// Returns the stored ClientFunction itself, so every caller shares one instance per URI;
        /// an unknown URI gives null.
        /// </summary>
        public ClientFunction CreateFunction(RdfUri uri)
        {
            if (_functions.ContainsKey(uri))
            {
                return _functions[uri];
            }
            return null;
        }
    }
    /// <summary>
    /// Only uri and bindingPattern come through the constructor; Aggregate, Deterministic,
    /// ValueGenerating and CostFactor are set as named arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class ClientFunctionAttribute : Attribute
    {
        double _CostFactor;
        public bool Aggregate { get; set; }
        public bool Deterministic { get; set; }
        public bool ValueGenerating { get; set; }
        public double CostFactor { get { return _CostFactor; } set { _CostFactor = value; } }
        public MethodInfo Method { get; private set; }
        public Type Type { get; private set; }
        public RdfUri Uri { get; private set; }
        public string BindingPattern { get; private set; }
        /// <summary>
        /// A null uri throws, but an empty one passes here; the loader later skips it because it
        /// checks the URI value for emptiness.
        /// </summary>
        public ClientFunctionAttribute(string uri, string bindingPattern)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            if (string.IsNullOrEmpty(bindingPattern))
            {
                throw new ArgumentNullException("bindingPattern");
            }
            this.Uri = uri;
            this.BindingPattern = bindingPattern;
        }
        /// <summary>
        /// Returns null when the method has no attribute; otherwise it records the method and its
        /// declaring type on the attribute object before returning it.
        /// </summary>
        public static ClientFunctionAttribute Get(MethodInfo mi)
        {
            ClientFunctionAttribute cfa = mi.GetCustomAttributes(typeof(ClientFunctionAttribute), false).FirstOrDefault() as ClientFunctionAttribute;
            if (cfa != null)
            {
                cfa.Method = mi;
                cfa.Type = mi.DeclaringType;
            }
            return cfa;
        }
    }
}
