/*
 * Holds a background and an eye sprite renderer, set in the inspector, and exposes both read-only
 * to other scripts.
 */
using UnityEngine;

public class BlindController : MonoBehaviour {
    [SerializeField] private SpriteRenderer _spriteBg;
    public SpriteRenderer SpriteBg {
        get {
            return _spriteBg;
        }
    }

    [SerializeField] private SpriteRenderer _spriteEye;
    public SpriteRenderer SpriteEye {
        get {
            return _spriteEye;
        }
    }

    void Start () {
	}
	
	void Update () {
	}
}
