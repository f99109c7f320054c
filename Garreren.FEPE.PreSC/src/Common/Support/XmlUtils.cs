using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Common.Support
{
    /// <summary>
    /// Static helpers. The schema set and the XSLT cache below are static, so every caller and
    /// thread in the process shares them.
    /// </summary>
    public static class XmlUtils
    {
        /// <summary>
        /// Save a XmlDocument class in a file with UTF-8 encoding
        /// </summary>
        /// <param name="xmlDoc">Object to save</param>
        /// <param name="outPath">Path of the file where the document object will be saved</param>
        public static void SaveXmlDocumentUTF8(XmlDocument xmlDoc, string outPath)
        {
            try
            {
                // The XmlTextWriter file constructor creates outPath, or overwrites it if it
                // already exists.
                XmlWriter xmlWriter = new XmlTextWriter(outPath, Encoding.UTF8);
                xmlDoc.Save(xmlWriter);
                xmlWriter.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Save a XmlDocument class in a file with default codification
        /// </summary>
        /// <param name="xmlDoc">Object to save</param>
        /// <param name="outPath">Path of the file where the document object will be saved</param>
        public static void SaveXmlDocument(XmlDocument xmlDoc, string outPath)
        {
            try
            {
                // Encoding.Default is the system's active ANSI code page. The same document can
                // therefore produce different bytes on machines with different regional settings.
                XmlWriter xmlWriter = new XmlTextWriter(outPath, Encoding.Default);
                xmlDoc.Save(xmlWriter);
                xmlWriter.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Walks every element and copies each in-scope namespace binding into nsManager. The inner
        /// loop descends along first children. MoveToFollowing then resumes in document order after
        /// the deepest node reached, so each element is visited once. The navigator is left on the
        /// last element visited.
        /// </summary>
        public static void GetNsManager(XPathNavigator navigator, ref XmlNamespaceManager nsManager)
        {
            // Create namespace manager for namespace resolution
            navigator.MoveToRoot();
            while (navigator.MoveToFollowing(XPathNodeType.Element))
            {
                do
                {
                    // Add any new namespaces declared in this node   
                    IDictionary<string, string> localnamespaces = navigator.GetNamespacesInScope(XmlNamespaceScope.All);
                    foreach (KeyValuePair<string, string> kvp in localnamespaces)
                    {
                        // Prefixes already present are left untouched, including xml and xmlns,
                        // which a new manager predefines. If a prefix is bound to different URIs
                        // in different parts of the document, the first binding in document order
                        // wins. The default namespace lands under the empty prefix, and XPath 1.0
                        // does not apply it to unprefixed names.
                        if (!nsManager.HasNamespace(kvp.Key))
                        {
                            nsManager.AddNamespace(kvp.Key, kvp.Value);
                        }
                    }
                } while (navigator.MoveToChild(XPathNodeType.Element));
            }
        }



        /// <summary>
        /// Clean a xml element in an xml document if its more than one element it will clean all elements with the specified tag
        /// </summary>
        /// <param name="xmlToModify">Xml document object where the element will be removed</param>
        /// <param name="tagToClean">XmL tag Name that will be cleaned ie. the element will be cleaned but not removed</param>
        /// <returns>Returns the XmlDocument object with the element cleaned</returns>
        public static XmlDocument XmlTagCleaner(XmlDocument xmlToModify, string tagToClean)
        {
            try
            {
                // The count is taken once, and the list returned by GetElementsByTagName is live.
                // RemoveAll keeps the element itself, so indexes stay aligned. Precondition: no
                // element with this tag contains another with the same tag. Otherwise the nested
                // one disappears, the list shrinks below the saved count, and a later index
                // returns null.
                int tagCountToClean = xmlToModify.GetElementsByTagName(tagToClean).Count;
                if (tagCountToClean > 0)
                {
                    for (int i = 0; i < tagCountToClean; i++)
                    {
                        // Removes children and attributes but keeps the element: <a x="1"><b/></a>
                        // becomes <a />.
                        xmlToModify.GetElementsByTagName(tagToClean)[i].RemoveAll();
                    }
                }
                return xmlToModify;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Removes an xml element in an xml document if its more than one element it will remove all elements with the specified tag
        /// </summary>
        /// <param name="xmlToModify">Xml document object where the element will be removed</param>
        /// <param name="tagToRemove">XmL tag Name that will be removed ie. the element will be removed</param>
        /// <returns>Xml Document without the specififed element</returns>
        public static XmlDocument XmlTagRemover(XmlDocument xmlToModify, string parentTag, string tagToRemove)
        {
            try
            {
                // Walks backwards because every removal shrinks the live list. Removing the last
                // entry leaves indexes 0..i-1 unchanged. Precondition: the i-th parentTag element
                // is the direct parent of the i-th tagToRemove element. If the two lists do not
                // line up one to one, RemoveChild throws ArgumentException.
                int tagCountToRemove = xmlToModify.GetElementsByTagName(tagToRemove).Count;
                if (tagCountToRemove > 0)
                {
                    for (int i = tagCountToRemove - 1; i >= 0; i--)
                    {
                        XmlNode tempXmlNode = xmlToModify.GetElementsByTagName(tagToRemove)[i];
                        xmlToModify.GetElementsByTagName(parentTag)[i].RemoveChild(tempXmlNode);
                    }
                }
                return xmlToModify;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Checks if a xml element exists in an XmlDocument
        /// </summary>
        /// <param name="xmlToModify">Xml document object where the element will be verified</param>
        /// <param name="tagToVerify">XmL tag Name that will be verified</param>
        /// <returns>Returns true if the element exists, otherwise returns false</returns>
        public static bool ExistTagInXml(XmlDocument xmlToModify, string tagToVerify)
        {
            try
            {
                // The name is compared with the qualified name as written, prefix included, not
                // with the namespace URI. "*" matches every element.
                if (xmlToModify.GetElementsByTagName(tagToVerify).Count > 0)
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Valida un documento contra un archivo de validaciones con expresiones regulares
        /// </summary>
        /// <param name="doc">XML</param>
        /// <param name="validationsXML">archivo de validaciones con expresiones regulares</param>
        public static void ValidateXMLWithRegex(XmlDocument doc, XPathDocument validationsXML)
        {
            // Expected rule file: a root element whose children each hold xpath, regex and
            // errorMessage elements. Every rule is checked. All failures are gathered and thrown
            // together as one ApplicationException, with one message per line.
            XPathNavigator validationsNavigator = validationsXML.CreateNavigator();
            bool MustThrowValidationException = false;
            string ApplicationExceptionMessage = string.Empty;

            validationsNavigator.MoveToRoot();
            // If the rule file has no rules, the navigator stays on the root element. The xpath
            // lookup below then finds nothing, and the loop fails with a NullReferenceException.
            validationsNavigator.MoveToFirstChild(); //<validations>    
            validationsNavigator.MoveToFirstChild(); //<validation>

            // Create namespace manager for namespace resolution
            XmlNamespaceManager nsManager = new XmlNamespaceManager(doc.NameTable);
            XPathNavigator root = doc.CreateNavigator();
            GetNsManager(root, ref nsManager);

            bool isValid = false;
            do
            {
                // Each rule needs all three children. A missing one yields null here and a
                // NullReferenceException on .Value.
                XPathNavigator value = validationsNavigator.SelectSingleNode("xpath");
                string xpath = value.Value;

                value = validationsNavigator.SelectSingleNode("regex");
                string regex = value.Value;

                value = validationsNavigator.SelectSingleNode("errorMessage");
                string errorMessage = value.Value;

                //Compile an XPath expression   
                try
                {
                    // Compiled only to test the expression, and the result is discarded. A rule
                    // that does not compile against the document's prefixes is skipped without any
                    // error. isValid is reset for every rule.
                    XPathExpression.Compile(xpath, nsManager);
                    isValid = true;
                }
                catch (XPathException)
                {
                    isValid = false;
                }

                //Verify that the xpath expression is valid in the document   
                if (isValid)
                {
                    XmlNodeList node = doc.SelectNodes(xpath, nsManager);
                    foreach (XmlNode item in node)
                    {
                        // Element nodes have a null Value, so only attribute and text nodes
                        // selected by the XPath are tested. Empty values always pass.
                        if (!string.IsNullOrEmpty(item.Value))
                        {
                            // IsMatch is unanchored. A pattern needs ^ and $ to constrain the
                            // whole value: "[0-9]+" accepts "A1B".
                            if (!Regex.IsMatch(item.Value, regex))
                            {
                                MustThrowValidationException = true;
                                ApplicationExceptionMessage = ApplicationExceptionMessage + errorMessage + Constantes.CSCRLF;
                            }
                        }
                    }
                }

            } while (validationsNavigator.MoveToNext());
            // Thrown only after every rule has run, so the caller sees all failures at once.
            if (MustThrowValidationException)
                throw new ApplicationException(ApplicationExceptionMessage);
        }

        /// <summary>
        /// Throws XmlException on malformed input. Whitespace-only text is dropped on load, because
        /// PreserveWhitespace is false, and Indented formatting then lays the nodes out again. The
        /// text is written as UTF-16 into memory and decoded back by the StreamReader.
        /// </summary>
        public static string IndentXMLString(string xml)
        {
            string outXMLString = string.Empty;
            MemoryStream ms = new MemoryStream();
            // Create a XMLTextWriter that will send its output to a memory stream (file),
            XmlTextWriter xtw = new XmlTextWriter(ms, Encoding.Unicode);
            XmlDocument doc = new XmlDocument();

            // load the xmldocument with the xmlstring.
            doc.LoadXml(xml);

            // Set the formatting property of the XmlTextReader to indented
            // so the output is nice and blocked out.
            xtw.Formatting = Formatting.Indented;

            // write the xml content to the memorystream
            doc.WriteContentTo(xtw);

            // flush the contents of the text writer
            // to the memory stream, which is simply a memory file
            xtw.Flush();

            // set to start of the memory stream (file)
            ms.Seek(0, SeekOrigin.Begin);
            // create a reader to read the contents of 
            // the memory stream (file)
            StreamReader sr = new StreamReader(ms);
            // return the formatted string to caller
            return sr.ReadToEnd();
        }

        #region "Metodos estaticos agregados que podrian servir "

        /// <summary>
        /// This functio adds a new attribute to the xmlDoc's Document Element. Used to add the
        /// Schema location.
        /// </summary>
        /// <param name="xmlDoc">Document that receives the attribute.</param>
        /// <param name="schemaLocation">Provides a valid schema location</param>
        public static void AddXmlSchemaLocation(ref XmlDocument xmlDoc, string schemaLocation)
        {
            // Create a new attribute for the target namespace
            XmlAttribute attr = xmlDoc.CreateAttribute("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance");
            // The xsi:schemaLocation value is whitespace-separated pairs of namespace and
            // location. Appending replaces an existing attribute of the same name instead of
            // duplicating it.
            attr.Value = schemaLocation;

            // Add the attribute to the root node
            xmlDoc.DocumentElement.Attributes.Append(attr);

        }

        /// <summary>
        /// This function appends an XmlElement to the specified XmlDocument. Used to add digital signature
        /// to XML documents.
        /// </summary>
        /// <param name="xmlDocument"> The XmlDocument to append the element to.</param>
        /// <param name="xmlElement"> The XmlElement to append to the XmlDocument.</param>
        public static void AppendElementToXmlDoc(XmlDocument xmlDocument, XmlElement xmlElement)
        {
            // Import the element with all of its children and append it to the root node
            xmlDocument.DocumentElement.AppendChild(xmlDocument.ImportNode(xmlElement, true));

        }

        /// <summary>
        /// This funcion appends a string element to the specified xmlNode. Used for add the signature
        /// string to the complete string of the XML Document.
        /// </summary>
        /// <param name="xmlNode">Specified XmlNode.</param>
        /// <param name="xmlString">String that will be added to the XmlNode.</param>
        /// <param name="first">When this parameter is true, the string will be add to the beginin of the
        /// XmlNode. When there is false, the string will be add at the end of the XmlNode.</param>
        public static void AppendStringElementToXmlNode(XmlNode xmlNode, string xmlString, bool first)
        {
            // The fragment belongs to the node's owner document, so no import is needed. xmlString
            // may hold several sibling nodes. It must be well-formed, or InnerXml throws
            // XmlException.
            XmlDocumentFragment xfrag = xmlNode.OwnerDocument.CreateDocumentFragment();
            xfrag.InnerXml = xmlString;

            if (first)
            {
                // Inserting a fragment moves all its children, in order, and leaves the fragment
                // empty.
                xmlNode.PrependChild(xfrag);
            }
            else
            {
                xmlNode.AppendChild(xfrag);
            }
        }

        /// <summary>
        /// This funcion load a xml file into a XmlDocument object.
        /// </summary>
        /// <param name="fileName">File path.</param>
        /// <param name="preserveWhitespace">If this parameter is true the XmlDocument object will
        /// preserve the white spaces.</param>
        /// <returns>XmlDocument</returns>
        /// <remark>
        /// No se que tan necesario es sobrescribir el metodo simplemente puede ponerse esta linea en el codigo cuando se use.
        /// xml.PreserveWhitespace = false;
        /// </remark>
        public static XmlDocument GetXmlDocumentFromFile(string fileName, bool preserveWhitespace)
        {
            // Create a new xml document
            XmlDocument xmlDoc = new XmlDocument();
            // Must be set before Load, because whitespace is kept or dropped during parsing.
            // Dropped whitespace changes the text that canonicalization and hashing see.
            xmlDoc.PreserveWhitespace = preserveWhitespace;
            xmlDoc.Load(fileName);
            return xmlDoc;
        }

        /// <summary>
        /// This function get a secuence of bytes and load it in a XmlDocument object  
        /// </summary>
        /// <param name="stream">File bytes</param>
        /// <param name="preserveWhitespace">If this parameter is true the XmlDocument object will
        /// preserve the white spaces.</param>
        /// <returns>XmlDocument</returns>
        public static XmlDocument GetXmlDocumentFromFile(Stream stream, bool preserveWhitespace)
        {
            //Create a new xml document
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.PreserveWhitespace = preserveWhitespace;
            // Reads from the stream's current position. The stream is neither rewound nor closed
            // here.
            xmlDoc.Load(stream);
            return xmlDoc;
        }

        /// <summary>
        /// This functions load a xml string into a XmlDocument object.
        /// </summary>
        /// <param name="xmlString">Xml Sttring.</param>
        /// <param name="preserveWhitespace">If this parameter is true the XmlDocument object will
        /// preserve the white spaces.</param>
        public static XmlDocument GetXmlDocumentFromXmlString(string xmlString, bool preserveWhitespace)
        {
            // Create a new xml document
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.PreserveWhitespace = preserveWhitespace;
            xmlDoc.LoadXml(xmlString);
            return xmlDoc;
        }

        /// <summary>
        /// This function reads an XML string and return a XmlNode object.
        /// </summary>
        /// <param name="xmlString">Xml Node.</param>
        /// <param name="xmlDoc">A XmlDocument with the context of the node to be read.</param>
        /// <returns>XmlNode</returns>
        public static XmlNode GetXmlNodeFromXmlString(string xmlString, XmlDocument xmlDoc)
        {
            XmlTextReader xmlReader = new XmlTextReader(new StringReader(xmlString));
            // With a null resolver, no external DTD or entity is fetched while reading.
            xmlReader.XmlResolver = null;
            // Returns only the first top-level node; when the string starts with an XML
            // declaration, that is the declaration. The node is created by xmlDoc but not inserted
            // into it.
            return xmlDoc.ReadNode(xmlReader);
        }


        /// <summary>
        /// This Function converts a xml string into a Stream object.
        /// </summary>
        /// <param name="xmlString">Xml string.</param>
        /// <returns>Strem</returns>
        public static Stream GetStreamFromXmlString(string xmlString)
        {
            // Create a memory stream.
            MemoryStream memStream = new MemoryStream();

            // Get the string to bytes.
            byte[] byteArray = new UTF8Encoding().GetBytes(xmlString);

            // Write the byte array into the memory stream.
            memStream.Write(byteArray, 0, byteArray.Length);

            // Move the stream to the beginning.
            memStream.Seek(0, SeekOrigin.Begin);

            // Returned at position 0 with no byte order mark. The caller owns the stream.
            return memStream;
        }

        /// <summary>
        /// Apply canonicalization to the specified stream. (It modify all the except on the end 
        /// of line characters.)
        /// </summary>
        /// <param name="xmlStream">XML stream to canonicalize.</param>
        public static Stream Canonicalize(Stream xmlStream)
        {
            // Create a Xml transformation object.
            XmlDsigC14NTransform xmlTransform = new XmlDsigC14NTransform();

            // Load the XML string into the Xml transform object.
            xmlTransform.LoadInput(xmlStream);

            // Get the canonicalized output.
            var outStream = (Stream)xmlTransform.GetOutput(typeof(Stream));

            // The parameterless transform is C14N without comments, and the output is UTF-8. For
            // example, <a b='1'/> becomes <a b="1"></a>, and any XML declaration and comments are
            // dropped.
            return outStream;
        }

        /// <summary>
        /// Apply canonicalization to the specified XmlDocument object. (It modify all the except on the end 
        /// of line characters.)
        /// </summary>
        /// <param name="xmlDoc">XmlDocument to canoicalize.</param>
        public static string Canonicalize(XmlDocument xmlDoc)
        {
            Stream xmlStream;

            // Works on OuterXml. Whitespace already dropped when the document was loaded cannot
            // reappear in the canonical form.
            xmlStream = GetStreamFromXmlString(xmlDoc.OuterXml);

            return GetXmlStringFromStream(Canonicalize(xmlStream));
        }

        /// <summary>
        /// This function converts xml string into a string canonicalized.
        /// </summary>
        public static string Canonicalize(string xmlString)
        {
            Stream xmlStream;

            xmlStream = GetStreamFromXmlString(xmlString);

            return GetXmlStringFromStream(Canonicalize(xmlStream));
        }
        /// <summary>
        /// This function reads a Stream and returns a string.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public static string GetXmlStringFromStream(Stream stream)
        {

            // Reads from the stream's current position. The canonicalized stream starts at 0.
            StreamReader readStream = new StreamReader(stream, Encoding.UTF8);
            return readStream.ReadToEnd();

        }

        /// <summary>
        /// This function searches the xml structure for a specific node in a specifif namespace.
        /// </summary>
        /// <param name="xmlNode">Xml node.</param>
        /// <param name="nameSpace">Xml node namespace.</param>
        /// <param name="elementName">Node name.</param>
        public static XmlNodeList GetNodes(XmlNode xmlNode, string nameSpace, string elementName)
        {
            return GetNodes(xmlNode, nameSpace, elementName, false);
        }

        /// <summary>
        /// This function searches the xml structure for a specific node in a specifif namespace.
        /// </summary>
        /// <param name="xmlNode">Xml node.</param>
        /// <param name="nameSpace">Xml node namespace.</param>
        /// <param name="elementName">Node name.</param>
        /// <param name="throwExceptionOnMissingNode">Throw exception on missing node.</param>
        public static XmlNodeList GetNodes(XmlNode xmlNode, string nameSpace, string elementName, bool throwExceptionOnMissingNode)
        {
            // Create a namespace manager, will be used to resolve the transform node
            XmlNamespaceManager nsManager = new XmlNamespaceManager(xmlNode.OwnerDocument.NameTable);
            // The "bait" prefix exists only for this query and need not match any prefix in the
            // document. elementName is pasted in unescaped, so it must be a plain local name.
            nsManager.AddNamespace("bait", nameSpace);

            // Check the signature element node
            string xpExpression = "//bait:" + elementName;
            // The "//" prefix searches the whole owner document, not just the subtree under
            // xmlNode.
            XmlNodeList nodeList = xmlNode.SelectNodes(xpExpression, nsManager);

            // Without the flag, a missing element yields an empty list, never null.
            if (throwExceptionOnMissingNode && (nodeList.Count == 0))
            {
                throw new ApplicationException("Node " + elementName + " is missing. ");
            }
            return nodeList;
        }

        /// <summary>
        /// This function create a Xml Dsig Xpath transformation based on the specified xpath string.
        /// </summary>
        /// <param name="xPathString">Xpath string.</param>
        public static XmlDsigXPathTransform CreateXPathTransform(string xPathString)
        {
            // Get a new xml document to create our new nodes
            XmlDocument xmldoc = new XmlDocument();

            // Create the XmlElement that will serve as the Transform object
            XmlElement transformElement = xmldoc.CreateElement("XPath");
            // The element's inner text becomes the expression evaluated by the transform.
            transformElement.InnerText = xPathString;

            // Create a new XmlDsigXPathTransform object. This is the Transform used to implement the
            // Enveloped Signature feature
            var xPathTransform = new XmlDsigXPathTransform();

            // Execute the xpath
            xPathTransform.LoadInnerXml(transformElement.SelectNodes("."));

            return xPathTransform;
        }

        /// <summary>
        /// This function adds some prefix to the node and all its childs.
        /// </summary>
        /// <param name="xmlNode">XmlNode</param>
        /// <param name="prefix">prefix to add to the xmlNode and all its childs</param>
        public static void AddPrefixToNode(XmlNode xmlNode, string prefix)
        {
            // Also renames every later sibling of the starting node and their descendants, not
            // only the node's own subtree. Attributes are not visited. Recursion depth equals tree
            // depth.
            while (xmlNode != null)
            {
                xmlNode.Prefix = prefix;
                AddPrefixToNode(xmlNode.FirstChild, prefix);
                xmlNode = xmlNode.NextSibling;
            }
        }

        /// <summary>
        /// This function replaces the attributes of the specified element in a xml string. <c> AddPrefixToNode(XmlNode xmlNode, string prefix) </c>
        /// </summary>
        /// <param name="original">XmlString.</param>
        /// <param name="elementName">Element name.</param>
        /// <param name="attributes">Attributes to replace in the element.</param>
        public static string ReplaceAttributes(string original, string elementName, string attributes)
        {
            // Find the indix of the string where start the elementName
            int index = original.IndexOf(elementName);

            // Find the end of the element
            int end = original.IndexOf(">");

            // Remove the orginal attributes
            string newxml = original.Remove(index, end - index);
            // Uses the first occurrence of elementName and the first ">" in the whole string. The
            // first start tag must therefore be the target element. Example: "<a x=\"1\"><b/></a>"
            // with "a" and "y=\"2\"" gives index 1 and end 8, producing "<a y=\"2\"><b/></a>". If
            // a ">" comes earlier, as with a leading declaration, end < index and Remove throws
            // ArgumentOutOfRangeException.
            newxml = newxml.Insert(index, elementName + " " + attributes);

            return newxml;
        }

        /// <summary>
        /// This function returns the value of the specified attribute in the element.
        /// </summary>
        /// <param name="element">Xml Element</param>
        /// <param name="attributeName">Atribute Name</param>
        public static string GetAttributeFromElement(XmlElement element, string attributeName)
        {
            // A missing attribute and an empty one both return string.Empty.
            if (element.HasAttribute(attributeName))
                return element.GetAttribute(attributeName);
            else
                return string.Empty;
        }

        /// <summary>
        /// This function gets The namespaces from single element.
        /// </summary>
        /// <param name="xmlNode">Xml node.</param>
        /// <returns>A HashSet with the element namespaces.</returns>
        public static HashSet<string> GetNamespacesFromElement(XmlNode xmlNode)
        {
            string outterXml = xmlNode.OuterXml;
            string namespaces;
            string[] namespacesList;
            Dictionary<string, string> tempnamespaces = new Dictionary<string, string>();

            // This is a text scan of the start tag, from the first occurrence of the node name to
            // the first ">". Only declarations written on this element are seen; inherited ones
            // are not.
            int start = outterXml.IndexOf(xmlNode.Name) + xmlNode.Name.Length;
            int end = outterXml.IndexOf(">");
            namespaces = outterXml.Substring(start, end - start);
            namespacesList = namespaces.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);


            foreach (string strNs in namespacesList)
            {
                string[] tempNS = strNs.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                if (tempNS.Length > 1)
                {
                    // Values keep their quotes. `<p:a xmlns:p="urn:x" id="1">` yields
                    // xmlns:p="urn:x". A value containing '=' keeps only the part before it, and a
                    // value with spaces is split apart.
                    tempnamespaces.Add(tempNS[0], tempNS[1]);
                }
            }

            HashSet<string> resultNamespaces = new HashSet<string>();
            foreach (string strNs in tempnamespaces.Keys)
            {
                // Keeps namespace declarations only; ordinary attributes such as id are dropped.
                if (strNs.StartsWith("xmlns"))
                {
                    resultNamespaces.Add(strNs + "=" + tempnamespaces[strNs]);
                }
            }
            return resultNamespaces;
        }

        #endregion

        /// <summary>
        /// This method is used for serializing an object and to get an XmlDocument
        /// that contains this object
        /// </summary>
        /// <param name="type">The type of the object</param>
        /// <param name="entity">The object to be serialized</param>
        /// <returns>An XmlDocument containing the object</returns>
        public static XmlDocument SerializeObject(Type type, object entity)
        {
            return SerializeObject(type, entity, true);
        }

        /// <summary>
        /// This method is used for serializing an object and to get an XmlDocument
        /// that contains this object
        /// </summary>
        /// <param name="type">The type of the object</param>
        /// <param name="entity">The object to be serialized</param>
        /// <returns>An XmlDocument containing the object</returns>
        public static XmlDocument SerializeObject(Type type, object entity, bool preserveWhitespaces)
        {
            // The single-Type constructor reuses the serializer the framework generates per type.
            XmlSerializer serializer = new XmlSerializer(type);
            MemoryStream ms = new MemoryStream();

            serializer.Serialize(ms, entity);
            // Rewinds so the whole serialized output is read back.
            ms.Seek(0, SeekOrigin.Begin);

            // The round trip through a string gives an independent document loaded with the
            // requested whitespace handling.
            return GetXmlDocumentFromXmlString(GetXmlStringFromStream(ms), preserveWhitespaces);
        }

        /// <summary>
        /// This method serializes an object with the specified namespace
        /// </summary>
        /// <param name="type">Type of the object to serialize</param>
        /// <param name="entity">The object to serialize</param>
        /// <param name="preserveWhitespaces">If whitespaces have to be preserved</param>
        /// <param name="prefix">The prefix of the namespace</param>
        /// <param name="namespaceURI">The namespace</param>
        /// <returns>The xmlDocument representing the object</returns>
        public static XmlDocument SerializeObjectWithNamespace(Type type, object entity, bool preserveWhitespaces, string prefix, string namespaceURI)
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // When namespaces are passed, only these are declared; the default xsi and xsd
            // declarations are not added.
            namespaces.Add(prefix, namespaceURI);
            XmlSerializer serializer = new XmlSerializer(type);
            MemoryStream ms = new MemoryStream();

            serializer.Serialize(ms, entity, namespaces);
            ms.Seek(0, SeekOrigin.Begin);

            return GetXmlDocumentFromXmlString(GetXmlStringFromStream(ms), preserveWhitespaces);

        }

        /// <summary>
        /// This method deserializes an xml document into the specified object type
        /// </summary>
        /// <param name="type">The Type of the object</param>
        /// <param name="xmlDoc">The XmlDocument with the information</param>
        /// <returns>The deserialize object</returns>
        public static object DeserializeObject(Type type, XmlDocument xmlDoc)
        {
            try
            {
                // Create the XmlSerializer to deserialize.
                XmlSerializer serializer = new XmlSerializer(type);

                // Create an XmlReader for deserializing with the string.
                XmlReader reader = new XmlTextReader(GetStreamFromXmlString(xmlDoc.OuterXml)) { XmlResolver = null };

                // Return the deserialized object
                return serializer.Deserialize(reader);
            }
            catch (Exception ex)
            {
                // Every failure, including a type the serializer cannot handle, is rethrown as
                // ApplicationException. The original is kept as the inner exception.
                throw new ApplicationException("El XML no tiene un formato válido: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// This method deserializes an xml document into the specified object type
        /// </summary>
        /// <param name="type">The Type of the object</param>
        /// <param name="outerXml">The string representation of an xml document</param>
        /// <returns>The deserialize object</returns>
        public static object DeserializeObject(Type type, string outerXml)
        {
            try
            {
                var serializer = new XmlSerializer(type);

                // The input is already text, so the encoding named in its declaration is not used.
                using (var reader = new StringReader(outerXml))
                {
                    return serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("El XML no tiene un formato válido: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// This method is used for serializing an object and to get an XmlDocument
        /// that contains this object
        /// </summary>
        /// <param name="type">The type of the object</param>
        /// <param name="objSerialize">The object to be serialized</param>
        /// <returns>An XmlDocument containing the object</returns>
        public static XmlDocument SerializeToXmlDocument(Type type, object objSerialize)
        {
            try
            {
                StringWriter tWriter = new StringWriter();
                var tSerializer = new XmlSerializer(type);

                // A StringWriter is UTF-16, so the declaration says utf-16. LoadXml accepts this
                // because it parses a string.
                tSerializer.Serialize(tWriter, objSerialize);

                string XmlString = tWriter.ToString();
                tWriter.Close();

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(XmlString);
                return doc;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("El XML no tiene un formato válido: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// This method is used to validate an xml document's structure against an xsd file
        /// </summary>
        /// <param name="XmlToValidate">The XmlDocument to validate</param>
        /// <param name="XsdPath">The location of the Xsd file</param>
        public static void ValidateXmlStructure(XmlDocument XmlToValidate, string XsdPath)
        {
            // The schema is added to the document's own set and stays there after the call.
            XmlToValidate.Schemas.Add(getSchema(XsdPath));
            // The handler throws on the first event, warnings included, so validation stops at the
            // first problem.
            XmlToValidate.Validate(ValidationHandler);
        }

        /// <summary>
        /// This method is used to validate an xml document's structure against an xsd file
        /// </summary>
        /// <param name="XmlToValidate">The XmlDocument to validate</param>
        /// <param name="XsdPath">The location s of the Xsd files</param>
        public static void ValidateXmlStructure(XmlDocument XmlToValidate, string[] XsdPath)
        {
            // Recorre las rutas de los xsds
            foreach (var path in XsdPath)
            {
                XmlToValidate.Schemas.Add(getSchema(path));
            }

            XmlToValidate.Validate(ValidationHandler);
        }

        private static readonly object SchemaSetLock = new object();
        /// <summary>
        /// Loaded schemas are kept here for the life of the process and shared by all callers.
        /// </summary>
        private static readonly XmlSchemaSet schemaSet = new XmlSchemaSet();

        /// <summary>
        /// Obtiene el esquema XSD para un archivo dado
        /// </summary>
        private static XmlSchema getSchema(string schemaUrl)
        {
            XmlSchema schema = null;
            lock (SchemaSetLock)
            {
                foreach (XmlSchema existingSchema in schemaSet.Schemas())
                {
                    if (existingSchema != null && !string.IsNullOrEmpty(existingSchema.Id))
                    {
                        // Cached by upper-cased file name alone. "C:\a\Invoice.xsd" and
                        // "D:\b\invoice.xsd" both map to "INVOICE.XSD", and the first one loaded is
                        // reused for both.
                        if (existingSchema.Id.Equals(getSchemaFileName(schemaUrl))) return existingSchema;
                    }
                }

                // Loads and parses the file plus the schemas it includes or imports. Throws if the
                // file is unreadable or invalid. The null target namespace means the one declared in
                // the file is used.
                schema = schemaSet.Add(null, schemaUrl);
                schema.Id = getSchemaFileName(schemaUrl);
                // The whole set is recompiled each time a new file is added.
                schemaSet.Compile();
                return schema;
            }
        }

        /// <summary>
        /// Obtiene el nombre del archivo de un URL dado (está fabricado para obtener
        /// los Xsd's)
        /// </summary>
        private static string getSchemaFileName(string schemaUrl)
        {
            // Example: "C:\x\Factura.xsd" becomes "FACTURA.XSD".
            return Path.GetFileName(schemaUrl).ToUpper();
        }

        /// <summary>
        /// This method handles the result if any error was occured on calling the validate method
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="args">Possible arguments for this event</param>
        private static void ValidationHandler(object sender, ValidationEventArgs args)
        {
            // Severity is part of the message so warnings can be told apart from errors.
            throw new ApplicationException("Error al validar la estructura del archivo xml: " +
                                           args.Message + " Severidad: " + args.Severity);
        }

        /// <summary>
        /// This method is used for transforming a given xmlDocument to the original string
        /// </summary>
        /// <remarks>https://www.codeproject.com/Articles/1074/XSL-Transformations-XSLT-using-C-and-Net</remarks>
        /// <param name="xmlDocument">The XmlDocument-Object for which the string is generated</param>
        /// <param name="xsltPath">Full path to the XSLT transformation file</param>
        /// <returns>The created original string</returns>
        private static readonly object OriginalStringLock = new object();
        /// <summary>
        /// Keyed by the exact path string, so different spellings of the same file are compiled and
        /// cached separately.
        /// </summary>
        private static readonly Dictionary<string, XslCompiledTransform> XsltCache = new Dictionary<string, XslCompiledTransform>();
        public static string GetOriginalStringByXslt(XmlDocument xmlDocument, string xsltPath)
        {
            XslCompiledTransform xsltCompiledTransform;
            // Fast path: a transform that is already cached skips LoadXslt.
            bool xsltTransform;
            lock (OriginalStringLock)
            {
                xsltTransform = XsltCache.TryGetValue(xsltPath, out xsltCompiledTransform);
            }
            if (!xsltTransform)
                xsltCompiledTransform = LoadXslt(xsltPath);

            StringBuilder originalString = new StringBuilder();
            // pone en memoria el documento xml a transformar
            using (var xmlReader = new XmlNodeReader(xmlDocument))
            {
                // The transform runs over a read-only copy of the document.
                var navigator = new XPathDocument(xmlReader);
                using (var writer = new StringWriter(originalString))
                {
                    // No XSLT arguments are passed. Output goes to a TextWriter, so it is plain
                    // text.
                    xsltCompiledTransform.Transform(navigator, null, writer);
                }
            }

            return originalString.ToString();
        }

        /// <summary>
        /// Loads and caches an XSLT transformation.
        /// </summary>
        /// <remarks>
        /// A suggestion to improve performance was taken from the following:
        /// https://stackoverflow.com/questions/5125970/is-xslcompiledtransform-load-thread-safe
        /// 
        /// If any thread before the lock obtains the compiled transformation
        /// from the cache, then all thread must wait to read from cache after
        /// the locking point completes the compilation of the XSLT and adds 
        /// it to the cache.
        /// </remarks>
        /// <param name="xsltPath"></param>
        /// <returns>Compiled XslCompiledTransform object</returns>
        private static XslCompiledTransform LoadXslt(string xsltPath)
        {
            XslCompiledTransform xsltCompiledTransform;

            lock (OriginalStringLock)
            {
                // Checked again inside the lock, so threads that missed the cache together compile
                // the file only once.
                if (!XsltCache.TryGetValue(xsltPath, out xsltCompiledTransform))
                {
                    xsltCompiledTransform = new XslCompiledTransform();

                    using (var fileStream = new FileStream(xsltPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // With default reader settings, DTDs in the stylesheet are rejected.
                        using (var xmlReader = XmlReader.Create(fileStream))
                        {
                            // Loaded with default settings: script blocks and the document()
                            // function stay disabled.
                            xsltCompiledTransform.Load(xmlReader);
                        }
                    }

                    // Cached only after Load succeeds. A broken file is reread on the next call
                    // instead of being cached.
                    XsltCache.Add(xsltPath, xsltCompiledTransform);
                }
            }

            return xsltCompiledTransform;
        }

        /// <summary>
        /// Metodo que inicializa todas las propiedades de un objeto en defecto, variant de otros lenguajes, por ejemplo a
        /// las cadenas les concatena vacio, a los enteros cero, etc
        /// </summary>
        /// <param name="obj"></param>
        public static void InitializeObject(object obj)
        {
            // Inspecciona la clase a través de reflection para obtener la lista de propiedades
            foreach (var propertyInfo in obj.GetType().GetProperties())
            {
                // Covers public properties only, and only the listed exact types; nullable types
                // such as int? are not matched. A property whose setter fails or is missing is
                // skipped silently. DateTime becomes DateTime.MinValue.
                try
                {
                    if (propertyInfo.PropertyType == typeof(string))
                        propertyInfo.SetValue(obj, "", null);
                    else if (propertyInfo.PropertyType == typeof(int))
                        propertyInfo.SetValue(obj, 0, null);
                    else if (propertyInfo.PropertyType == typeof(bool))
                        propertyInfo.SetValue(obj, false, null);
                    else if (propertyInfo.PropertyType == typeof(double))
                        propertyInfo.SetValue(obj, 0d, null);
                    else if (propertyInfo.PropertyType == typeof(byte))
                        propertyInfo.SetValue(obj, (byte)0, null);
                    else if (propertyInfo.PropertyType == typeof(decimal))
                        propertyInfo.SetValue(obj, 0m, null);
                    else if (propertyInfo.PropertyType == typeof(DateTime))
                        propertyInfo.SetValue(obj, new DateTime(), null);
                }
                catch { }
            }
        }



        /// <summary>
        /// Returns null both when nothing matches and when the XPath is invalid. A matched element
        /// also gives null because its Value is null.
        /// </summary>
        public static string GetXmlAttributeByXPath(XmlDocument xmlDoc, string xPath, XmlNamespaceManager nsManager)
        {
            try
            {
                return xmlDoc.SelectSingleNode(xPath, nsManager).Value;
            }
            catch
            {
                return null;
            }
        }

        public static XmlElement[] GetArrayXmlElementByXPath(XmlDocument xmlDoc, string xPath, XmlNamespaceManager nsManager)
        {
            XmlNodeList nodes = null;
            // Only the first match is used, and its element children are returned. No match, or no
            // child nodes, gives null. Text-only children such as <a>text</a> give an empty array.
            XmlNode nodesTemp = xmlDoc.SelectSingleNode(xPath, nsManager);
            if (nodesTemp != null)
                nodes = nodesTemp.ChildNodes;

            if (nodes == null || nodes.Count.Equals(0))
                return null;
            else
            {
                IEnumerable<XmlElement> xmlElements = nodes.OfType<XmlElement>();
                return xmlElements.ToArray();
            }
        }

        public static string GetValueFromXmlByTagName(XmlDocument xmlDoc, string tagName, string valueName)
        {

            /*****************************************************************/
            //DESCRIPCIÓN      : Obtener un valor solicitado de un TAG específico de un XML
            //REFERENCIAS      : 
            //-----------------------------------------------------------------
            //PARAMETROS       : 
            //tagName          : _Nombre del TAG que contiene el valor en atributos
            //valueName        : Nombre del atributo a recuperar
            //-----------------------------------------------------------------
            //RETORNO          : Devuelve el valor contenido en el atributo del TAG 
            //POST-CONDICIONES : N/A
            /*****************************************************************/

            try
            {
                string strValorBuscado = null;
                // Only the first element with this tag is read. Every failure throws
                // ApplicationException, whose message is just valueName.
                XmlNodeList objTags = xmlDoc.GetElementsByTagName(tagName);

                if (objTags.Count > 0)
                {
                    if (objTags.Item(0).Attributes[valueName] != null)
                    {
                        strValorBuscado = objTags.Item(0).Attributes[valueName].Value;
                        // A whitespace-only value counts as missing. Other values are returned
                        // untrimmed.
                        if (strValorBuscado.Trim() != string.Empty)
                            return strValorBuscado;
                        else
                            throw new ApplicationException(valueName);
                    }
                    else
                    {
                        throw new ApplicationException(valueName);
                    }

                }
                else
                    throw new ApplicationException(valueName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static string GetValueNode(XmlDocument xmlDoc, string xpath)
        {
            try
            {
                // Returns InnerXml, so child markup is included: "/a" over <a><b>1</b></a> gives
                // "<b>1</b>". No namespace manager is used, so prefixed paths throw and yield
                // string.Empty.
                return xmlDoc.SelectSingleNode(xpath) != null ? xmlDoc.SelectSingleNode(xpath).InnerXml : string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

    }
}
