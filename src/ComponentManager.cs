/*
 * Keeps a per-object registry with at most one MonoBehaviour per runtime type, so other code can
 * look up, test for and remove a unit's parts by type. Parts added through the Component overloads
 * get a back-reference to this manager. Some parts can be marked cancelable so that Cancel strips
 * them all at once, and every Remove path also drops the type from that cancelable list. The
 * Rigidbody and Animation on the same GameObject are fetched on first use and cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComponentManager : MonoBehaviour
{
	private Rigidbody _rigidbody;
    private Animation _animation;

	public Dictionary<System.Type, MonoBehaviour> components = new Dictionary<System.Type, MonoBehaviour>();
    private List<System.Type> cancelable = new List<System.Type>();

	public void Add<T>() where T : MonoBehaviour
	{
		if (components.ContainsKey(typeof(T)))
			throw new System.Exception("Already added!");

        // Unity's overloaded equality makes a destroyed manager compare equal to null, so nothing
        // is attached to an object that is already being torn down.
        if (this == null) return;
        var c = this.gameObject.AddComponent<T>() as Component;
        // Only a result that casts to Component is registered and given the back-reference;
        // otherwise the method returns with the dictionary unchanged.
        if (c == null) return;

        c.components = this;
        
        components.Add(typeof(T), c);
	}

    public void Add(Component c)
    {
        var type = c.GetType();
        Add(c, type);
    }

    public void Add(MonoBehaviour c)
    {
        var type = c.GetType();
        // There is no duplicate check here: Dictionary.Add throws an ArgumentException when the
        // type is already registered, and no back-reference is set.
        components.Add(type, c);
    }

    public void Add(Component c, System.Type t)
    {
        if (components.ContainsKey(t))
            throw new System.Exception("Already added!");

        if (this == null) return;
        if (c == null) return;

        c.components = this;

        components.Add(t, c);
    }
    
    public void AddCancelable<T>() where T : MonoBehaviour
    {
        Add<T>();
        cancelable.Add(typeof(T));
    }

    public void Cancel()
    {
        // Each pass shrinks the list, because Remove(Type) deletes the entry itself and a type no
        // longer registered is simply dropped, so the loop ends with every cancelable part
        // destroyed.
        while (cancelable.Count > 0)
        {
            if (this.Has(cancelable[0]))
                Remove(cancelable[0]);
            else
                cancelable.RemoveAt(0);
        }
	}

	public bool HasCancelableComponents()
	{
		return cancelable.Count != 0;
	}

	public T Get<T>() where T : MonoBehaviour
	{
        if (!components.ContainsKey(typeof(T)))
            throw new System.Exception("Does not exist!");

        // Add(Component, Type) can file a part under any type key, and as T then yields null
        // rather than throwing when the stored object is not a T.
        return components[typeof(T)] as T;
	}

    public Rigidbody GetRigidbody()
    {
        // Unity's null check is also true for a destroyed component, so a destroyed Rigidbody
        // makes the next call look it up again.
        if (_rigidbody == null)
        {
            _rigidbody = this.gameObject.GetComponent<Rigidbody>();

            if (_rigidbody == null)
                throw new System.Exception("No rigidbody found!");
        }
        return _rigidbody;
    }

    public Animation GetAnimation()
    {
        if (_animation == null)
        {
            _animation = this.gameObject.GetComponent<Animation>();

            if (_animation == null)
                throw new System.Exception("No animator found!");
        }
        return _animation;
    }

	public void Remove<T>()
	{
		if (!components.ContainsKey(typeof(T)))
			throw new System.Exception("Does not exist!");

		Destroy(components[typeof(T)]);
        components.Remove(typeof(T));

        if (cancelable.Contains(typeof(T)))
            cancelable.Remove(typeof(T));
	}

    public void Remove(System.Type t)
    {
        if (!components.ContainsKey(t))
            throw new System.Exception("Does not exist!");

        Destroy(components[t]);
        components.Remove(t);

        if (cancelable.Contains(t))
            cancelable.Remove(t);
    }

	public void Remove(Component c)
	{
		if(components.ContainsValue(c))
		{
			foreach(var component in components)
			{
				if(component.Value == c)
				{
					Destroy(components[component.Key]);
                    // Returning right after Remove matters: changing the dictionary invalidates
                    // the enumerator, so another MoveNext would throw.
                    components.Remove(component.Key);

                    if (cancelable.Contains(component.Key))
                        cancelable.Remove(component.Key);

					return;
				}
			}
		}

		throw new System.Exception("Supplied component to be removed does not exist in this manager.");
	}

	public bool Has<T>()
	{
		return components.ContainsKey (typeof(T));
	}

    public bool Has(System.Type t)
    {
        return components.ContainsKey(t);
    }
}
