/*
 * Named event with optional payload; base value comes from virtual GetValue, null unless
 * EventData<T> returns its typed value.
 */
using UnityEngine;

namespace ParadoxNotion{

    public class EventData {

        public string name {get; private set;}
        public object value {get {return GetValue();}}

        public EventData(string name){
        	this.name = name;
        }

        ///Override to return the value
        protected virtual object GetValue(){
        	return null;
        }
    }
    
    public class EventData<T> : EventData{

    	/// <summary>
    	/// Hides base value; base-typed references still reach it through GetValue.
    	/// </summary>
    	public new T value {get; private set;}
    	
    	public EventData(string name, T value) : base(name){
			this.value = value;
		}

		protected override object GetValue(){
			return value;
		}
    }
}
