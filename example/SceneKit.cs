using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Small helpers the scene builders use to lay out objects as the editor would: names, tags, parents,
// inspector values (public or [SerializeField] fields) and button wiring.
public static class SceneKit
{
	public static GameObject Obj(string name, GameObject parent = null, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		if (tag != null)
			go.tag = tag;
		return go;
	}

	public static GameObject Prefab(string name)
	{
		return Engine.CreatePrefab(name);
	}

	// Sets an inspector field (public or private, declared on the type or a base type).
	public static T Set<T>(this T component, string field, object value) where T : class
	{
		for (Type t = component.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				f.SetValue(component, value);
				return component;
			}
		}
		throw new ArgumentException(component.GetType().Name + " has no field " + field);
	}

	// A button whose onClick calls the target's public method, as wired in the editor: the listener is that method on
	// that target, so in a copy of a prefab (Instantiate) it calls the copy's target.
	public static Button Click(this GameObject go, UnityAction action)
	{
		Button button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
		button.onClick.AddListener(action);
		return button;
	}

	// The scene's camera: orthographic, tagged MainCamera, 1 unit a pixel.
	public static Camera MainCamera()
	{
		Camera camera = Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();
		camera.orthographic = true;
		camera.transform.position = new Vector3(0, 0, -10);
		return camera;
	}

	// A UI object: a RectTransform of the given size.
	public static GameObject UI(string name, GameObject parent = null, string tag = null, float width = 0, float height = 0)
	{
		GameObject go = Obj(name, parent, tag);
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
		return go;
	}

	public static GameObject CanvasRoot(string name)
	{
		GameObject go = UI(name, null, null, 1080, 1920);
		go.AddComponent<Canvas>();
		return go;
	}

	// A button with a blank image, wired to the given actions.
	public static GameObject UIButton(string name, GameObject parent, params UnityAction[] actions)
	{
		GameObject go = UI(name, parent);
		go.AddComponent<Image>();
		go.AddComponent<Button>();
		foreach (UnityAction action in actions)
			go.Click(action);
		return go;
	}

	// A shop button: its PurchaseButtonScript buys the product behind the please-wait overlay.
	public static GameObject Purchase(string name, GameObject parent, IAPProductEnum product, GameObject pleaseWait)
	{
		GameObject button = UIButton(name, parent);
		PurchaseButtonScript purchase = button.AddComponent<PurchaseButtonScript>();
		purchase.Product = product;
		purchase.PleaseWait = pleaseWait;
		button.Click(purchase.ButtonClicked);
		return button;
	}

	public static Text Label(string name, GameObject parent, string text = "")
	{
		Text label = Obj(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}
}
