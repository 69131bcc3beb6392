/*
 * Base class that hides the built-in renderer, rigidbody and rigidbody2D members with properties
 * that look up the component on first access and cache it in a private field.
 */
using UnityEngine;

/// <summary>
/// UBH mono behaviour
/// abstract class to extend UBH specific stuff
/// </summary>
public abstract class UbhMonoBehaviour : MonoBehaviour {

    Transform _Transform;

    Renderer _Renderer;

    Rigidbody _Rigidbody;

    Rigidbody2D _Rigidbody2D;

    new public Renderer renderer {
        get {
            // The lookup runs again whenever the cached value is null, so a missing component is
            // searched for on every access.
            if( _Renderer == null ) {
                _Renderer = GetComponent<Renderer>( );
            }
            return _Renderer;
        }
    }

    new public Rigidbody rigidbody {
        get {
            if( _Rigidbody == null ) {
                _Rigidbody = GetComponent<Rigidbody>( );
            }
            return _Rigidbody;
        }
    }

    new public Rigidbody2D rigidbody2D {
        get {
            if( _Rigidbody2D == null ) {
                _Rigidbody2D = GetComponent<Rigidbody2D>( );
            }
            return _Rigidbody2D;
        }
    }
}
