using UnityEngine;


/// <summary>
/// Method extension for monobehaviour transform.
/// </summary>
public static class MethodExtensionForMonoBehaviourTransform
{
	/// <summary>
	/// Gets the or add component.
	/// Usage example:
	/// BoxCollider boxCollider = transform.GetOrAddComponent<BoxCollider>();
	/// </summary>
	/// <returns>The or add component.</returns>
	/// <param name="child">Child.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetOrAddComponent<T>(this Component child) where T : Component
	{
		// Returns the existing component of type T, adding one to the same GameObject only when
		// none is found.
		T t = child.GetComponent<T>();
		if (t ==  null)
		{
			t = child.gameObject.AddComponent<T>();
		}
		return t;
	}
}
