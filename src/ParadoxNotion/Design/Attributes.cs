using System;
using UnityEngine;

namespace ParadoxNotion.Design{
	///Inform that all member methods of this type are to be spoofed if needed AOT for stability on some platforms that uses Ahead Of Time compilation (iOS).
	///Generics and IL2CPP don't mix well. This is a stability workaround that can be used safelly for general purpose.	
    public class SpoofAOTAttribute : Attribute {}

	///Inform that this member should not appear in browser lists. There is also UnityEngine.ObsoleteAttribute.
	[AttributeUsage(AttributeTargets.Class)]
    public class DoNotListAttribute : Attribute {}

	///Overrides the default item name displayed in addition to being used in float menus or lists.	
	public class NameAttribute : Attribute {
		public string name;
		///Indicate the order on which this is listed. Lowest is higher in the list.
		public int priority;
		/// <summary>
		/// A lower priority value places the item higher in the list; the default is 0.
		/// </summary>
		public NameAttribute(string name, int priority = 0){
			this.name = name;
			this.priority = priority;
		}
	}

	///Forces a given category on which all member methods are listed. Use slash for parenting.
	[AttributeUsage(AttributeTargets.Class)]
	public class CategoryAttribute : Attribute {
		public string category;
		public CategoryAttribute(string category){
			this.category = category;
		}
	}

	///Provides a description displayed under an item in inspectors.
	public class DescriptionAttribute : Attribute {
		public string description;
		public DescriptionAttribute(string description){
			this.description = description;
		}
	}

	///Provides an icon image for usage in inspectors and browser lists.
	[AttributeUsage(AttributeTargets.Class)]
	public class IconAttribute : Attribute {		
		public string iconName;
		public bool fixedColor;
		public string runtimeIconTypeCallback;

		/// <summary>
		/// All arguments are optional, so the attribute can be applied with no settings.
		/// </summary>
		public IconAttribute(string iconName = "", bool fixedColor = false, string runtimeIconTypeCallback = ""){
			this.iconName = iconName;
			this.fixedColor = fixedColor;
			this.runtimeIconTypeCallback = runtimeIconTypeCallback;
		}
	}

	///Color type of an item in inspectors and browser lists.
	[AttributeUsage(AttributeTargets.Class)]
	public class ColorAttribute : Attribute {
		public string hexColor;
		/// <summary>
		/// Caches the parsed colour so the hex string is parsed only once.
		/// </summary>
		private Color32? resolved;

		public ColorAttribute(string hexColor){
			this.hexColor = hexColor;
		}

		///Resolve the result
		public Color32 Resolve(){
			if (resolved != null){
				return resolved.Value;
			}
			// Any string whose length is not exactly 6 resolves to transparent black (all channels
			// 0). Example: "FF8000" gives r=255, g=128, b=0, a=255.
			resolved = new Color32();
			if (hexColor.Length == 6){
				// byte.Parse throws a FormatException on non-hex characters. When it throws,
				// resolved has already been set to transparent black, so the next call returns
				// that colour instead of parsing again.
				var r = byte.Parse(hexColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
				var g = byte.Parse(hexColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
				var b = byte.Parse(hexColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
				resolved = new Color32(r,g,b,255);
			}
			return resolved.Value;
		}
	}


	//Various attributes for MemberData editors in reflected inspectors

	[AttributeUsage(AttributeTargets.Class)]
	public class ProtectedAttribute : Attribute{}

	[AttributeUsage(AttributeTargets.Field)]
	public class LayerFieldAttribute : Attribute{}

	[AttributeUsage(AttributeTargets.Field)]
    public class TagFieldAttribute : Attribute{}
	
	[AttributeUsage(AttributeTargets.Field)]
	public class TextAreaFieldAttribute: Attribute
	{
		public float height;		
		public TextAreaFieldAttribute(float height) {this.height = height;}
	}
	
	[AttributeUsage(AttributeTargets.Field)]
    public class PopupFieldAttribute : Attribute
	{
		public object[] values;
		public string staticPath;

		/// <summary>
		/// Either an explicit value list or a static path is set, never both; the other field stays
		/// null.
		/// </summary>
		public PopupFieldAttribute(params object[] values) { this.values = values; }
		public PopupFieldAttribute(string staticPath) { this.staticPath = staticPath; }
	}

	[AttributeUsage(AttributeTargets.Field)]
    public class CallbackAttribute : Attribute
	{
		public string methodName;
		public CallbackAttribute(string methodName) { this.methodName = methodName; }
	}

	[AttributeUsage(AttributeTargets.Field)]
    public class ShowIfAttribute : Attribute
	{
		public string fieldName;
		public int checkValue;
		public ShowIfAttribute(string fieldName, int checkValue) { this.fieldName = fieldName; this.checkValue = checkValue; }
	}

	[AttributeUsage(AttributeTargets.Field)]
    public class SliderFieldAttribute : Attribute
	{
		public float left;
		public float right;
		public SliderFieldAttribute(float left, float right) { this.left = left; this.right = right; }
		/// <summary>
		/// The int overload stores its bounds as floats.
		/// </summary>
		public SliderFieldAttribute(int left, int right) { this.left = left; this.right = right; }
	}

	[AttributeUsage(AttributeTargets.Field)]
    public class ForceObjectFieldAttribute : Attribute{}

	[AttributeUsage(AttributeTargets.Field)]
    public class RequiredFieldAttribute : Attribute{}



	///Makes a base class or interface class (and its implementers) appear in ExposeAs.
	[AttributeUsage(AttributeTargets.Class)]
    public class ExposeAsDefinition : Attribute{}
}
