/*
 * Keeps OdinSerializer formatter and serializer types in a built player by naming each constructed
 * generic type in code. The types are closed over float, int and string arrays, List<short> and
 * three dictionary types. The static constructor creates each object and discards it. What matters
 * is that the compiled code references these generic instantiations, so they get code and are not
 * stripped.
 */
using UnityEngine.Scripting;

#pragma warning disable 649

namespace OdinAOTSupport
{ 
	/// <summary>
	/// Preserve, from UnityEngine.Scripting, tells Unity's code stripping to keep this class even
	/// with no visible caller.
	/// </summary>
	[Preserve]
	static class PreventCodeStrippingViaReferences
	{ 
		/// <summary>
		/// Runs at most once, on first access to the class. Every statement creates an object and
		/// drops the result, so the only effects are the allocations and whatever those
		/// constructors do.
		/// </summary>
		static PreventCodeStrippingViaReferences()
		{ 
			new OdinSerializer.PrimitiveArrayFormatter<float>();
			new OdinSerializer.PrimitiveArrayFormatter<float>();
			new OdinSerializer.ReflectionFormatter<float[]>();
			new OdinSerializer.ComplexTypeSerializer<float[]>();
			new OdinSerializer.PrimitiveArrayFormatter<int>();
			new OdinSerializer.PrimitiveArrayFormatter<int>();
			new OdinSerializer.ReflectionFormatter<int[]>();
			new OdinSerializer.ComplexTypeSerializer<int[]>();
			new OdinSerializer.ArrayFormatter<string>();
			new OdinSerializer.ArrayFormatter<string>();
			new OdinSerializer.ReflectionFormatter<string[]>();
			new OdinSerializer.ComplexTypeSerializer<string[]>();
			// The List<short> is created alongside its formatters, so the concrete collection type
			// is referenced too.
			new System.Collections.Generic.List<short>();
			new OdinSerializer.ListFormatter<short>();
			new OdinSerializer.GenericCollectionFormatter<System.Collections.Generic.List<short>,short>();
			new OdinSerializer.ReflectionFormatter<System.Collections.Generic.List<short>>();
			new OdinSerializer.ComplexTypeSerializer<System.Collections.Generic.List<short>>();
			// Each dictionary type gets the same group: the dictionary, then derived-dictionary,
			// dictionary, generic-collection (over KeyValuePair entries), serializable and
			// reflection formatters, and a complex-type serializer. A new type needs the whole
			// group repeated with its type arguments.
			new System.Collections.Generic.Dictionary<int,int>();
			new OdinSerializer.DerivedDictionaryFormatter<System.Collections.Generic.Dictionary<int,int>,int,int>();
			new OdinSerializer.DictionaryFormatter<int,int>();
			new OdinSerializer.GenericCollectionFormatter<System.Collections.Generic.Dictionary<int,int>,System.Collections.Generic.KeyValuePair<int,int>>();
			new OdinSerializer.SerializableFormatter<System.Collections.Generic.Dictionary<int,int>>();
			new OdinSerializer.ReflectionFormatter<System.Collections.Generic.Dictionary<int,int>>();
			new OdinSerializer.ComplexTypeSerializer<System.Collections.Generic.Dictionary<int,int>>();
			new System.Collections.Generic.Dictionary<int,bool>();
			new OdinSerializer.DerivedDictionaryFormatter<System.Collections.Generic.Dictionary<int,bool>,int,bool>();
			new OdinSerializer.DictionaryFormatter<int,bool>();
			new OdinSerializer.GenericCollectionFormatter<System.Collections.Generic.Dictionary<int,bool>,System.Collections.Generic.KeyValuePair<int,bool>>();
			new OdinSerializer.SerializableFormatter<System.Collections.Generic.Dictionary<int,bool>>();
			new OdinSerializer.ReflectionFormatter<System.Collections.Generic.Dictionary<int,bool>>();
			new OdinSerializer.ComplexTypeSerializer<System.Collections.Generic.Dictionary<int,bool>>();
			new System.Collections.Generic.Dictionary<string,string>();
			new OdinSerializer.DerivedDictionaryFormatter<System.Collections.Generic.Dictionary<string,string>,string,string>();
			new OdinSerializer.DictionaryFormatter<string,string>();
			new OdinSerializer.GenericCollectionFormatter<System.Collections.Generic.Dictionary<string,string>,System.Collections.Generic.KeyValuePair<string,string>>();
			new OdinSerializer.SerializableFormatter<System.Collections.Generic.Dictionary<string,string>>();
			new OdinSerializer.ReflectionFormatter<System.Collections.Generic.Dictionary<string,string>>();
			new OdinSerializer.ComplexTypeSerializer<System.Collections.Generic.Dictionary<string,string>>();
		} 
	} 
} 
