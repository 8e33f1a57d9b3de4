using System;

/// <summary>
/// Marks an assembly with a fixed flag and an adjustable active state.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false, Inherited=false)]
internal sealed class ClassFlagAttribute : Attribute {
    private bool flagValue;
    private bool active;

    /// <summary>
    /// Creates the attribute with the given flag; it starts out active.
    /// </summary>
    /// <param name="value"></param>
	public ClassFlagAttribute(bool value) {
		flagValue = value;
		active = true;
	}
	
	/// <summary>
    /// Returns the flag given to the constructor.
    /// </summary>
    /// <returns></returns>
    public bool GetFlagValue() {
        return flagValue;
    }

    /// <summary>
    /// Whether the attribute is active.
    /// </summary>
    public bool Active {
        get {
            return active;
        }
		set {
			active = value;
        }
    }
}
