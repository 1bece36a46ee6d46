/*
 * Keeps calculator settings in one XML file under the persistent data path, under a root named
 * calculatorData. Callers load the document through filePath and find or create their own section
 * with getOrCreateDescendent. They then read or write named child values with the typed overloads
 * and save the document themselves.
 */
using UnityEngine;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Globalization;


public class FileIO{
	
	private static bool init = false;
	/// <summary>
	/// The first read creates the file if it is missing, as a declaration, a comment and an empty
	/// calculatorData root. The static flag then skips the existence check for the rest of the
	/// session.
	/// </summary>
	public static string filePath{
		get{
			if(init){
				return Application.persistentDataPath+"/conf.xml";
			}
			init = true;
			if (File.Exists (Application.persistentDataPath+"/conf.xml")) {
				return Application.persistentDataPath+"/conf.xml";
			} else {
				XDocument newDoc = new XDocument(
					new XDeclaration("1.0", "UTF-8", "yes"),
					new XComment("Calculator Configuration"),
					new XElement("calculatorData",
						new XAttribute("storeName", "Madrid")
						)
					);
				// And save it
				newDoc.Save(Application.persistentDataPath+"/conf.xml");
				return Application.persistentDataPath+"/conf.xml";
			}
		}
	}
	
	/// <summary>
	/// Returns the first element with this name at any depth. If there is none, it appends an empty
	/// one under the first calculatorData element and returns that.
	/// </summary>
	public static XElement getOrCreateDescendent(XDocument doc, string descendent){
		XElement retValue = doc.Descendants(descendent).FirstOrDefault();
		if(retValue == null){
			retValue = doc.Descendants("calculatorData").FirstOrDefault();
			XElement temp = new XElement(descendent);
			retValue.Add(temp);
			retValue = temp;
		}
		return retValue;
	}
	
	/// <summary>
	/// An existing element is rewritten with at most seven decimals, for example 3.14159265 becomes
	/// "3.1415927". A new element takes XElement's own conversion. Both write "." in any culture.
	/// </summary>
	public static void setXmlVariable(XElement section, string name, double value){
		XElement variable = section.Element(name);
		if(variable == null){
			section.Add(new XElement(name, value));
		}else{
			variable.Value = string.Format(CultureInfo.InvariantCulture,"{0:####0.#######}",value);
		}
	}
	
	/// <summary>
	/// A new element and an existing one are both written as plain digits, for example 42 gives
	/// "42".
	/// </summary>
	public static void setXmlVariable(XElement section, string name, int value){
		XElement variable = section.Element(name);
		if(variable == null){
			section.Add(new XElement(name, value));
		}else{
			variable.Value = value.ToString();
		}
	}
	
	/// <summary>
	/// A new element gets XElement's lowercase "true"/"false", and an update gets "True"/"False".
	/// bool.TryParse reads both.
	/// </summary>
	public static void setXmlVariable(XElement section, string name, bool value){
		XElement variable = section.Element(name);
		if(variable == null){
			section.Add(new XElement(name, value));
		}else{
			variable.Value = value.ToString();
		}
	}
	
	/// <summary>
	/// A missing element leaves value as it was. A present element that fails to parse sets value
	/// to 0, because TryParse always writes its out argument. Thousands separators are accepted, so
	/// "1,234.5" gives 1234.5.
	/// </summary>
	public static void getXmlVariable(XElement section, string name, ref double value){
		if(section.Element(name) == null){
			return;
		}
		double.TryParse(section.Element(name).Value, NumberStyles.Float|NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
	}
	
	public static void getXmlVariable(XElement section, string name, ref int value){
		if(section.Element(name) == null){
			return;
		}
		// This parses with the current culture, unlike the double overload.
		int.TryParse(section.Element(name).Value, out value);
	}
	
	public static void getXmlVariable(XElement section, string name, ref bool value){
		if(section.Element(name) == null){
			return;
		}
		bool.TryParse(section.Element(name).Value, out value);
	}
}
