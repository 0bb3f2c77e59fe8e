using UnityEngine;

/// <summary>
/// Small builders for the host's scenes: named objects under a parent, GUI controls wired by name
/// to their handlers, blank sprites and meshes. Art is blank; only names, components, fields and
/// wiring matter.
/// </summary>
public static class SceneKit
{
	/// <summary>A scene object (or, under a prefab, part of that prefab) named under parent.</summary>
	public static GameObject Obj(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go;
	}

	/// <summary>A prefab asset: not in the scene; Instantiate makes live clones.</summary>
	public static GameObject Prefab(string name)
	{
		return EngineHost.NewPrefab(name);
	}

	/// <summary>A child object carrying one component, which is returned.</summary>
	public static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static UIPanel Panel(GameObject parent, string name)
	{
		return Add<UIPanel>(parent, name);
	}

	public static SpriteText Text(GameObject parent, string name)
	{
		return Add<SpriteText>(parent, name);
	}

	public static UIProgressBar Bar(GameObject parent, string name)
	{
		return Add<UIProgressBar>(parent, name);
	}

	/// <summary>A button whose press calls target's method (by name, as the inspector wires it).</summary>
	public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
	{
		UIButton button = Add<UIButton>(parent, name);
		Wire(button, target, method);
		return button;
	}

	/// <summary>A button that brings in a panel through the manager, and may also call a method.</summary>
	public static UIBtnChangePanel PanelButton(GameObject parent, string name, UIPanelManager manager, string panel,
		MonoBehaviour target = null, string method = null)
	{
		UIBtnChangePanel button = Add<UIBtnChangePanel>(parent, name);
		button.panelManager = manager;
		button.changeToPanel = panel;
		Wire(button, target, method);
		return button;
	}

	public static void Wire(UIButton button, MonoBehaviour target, string method)
	{
		button.scriptWithMethodToInvoke = target;
		button.methodToInvoke = method;
	}

	/// <summary>A scroll list whose item picks call target's method.</summary>
	public static UIScrollList List(GameObject parent, string name, MonoBehaviour target, string method)
	{
		UIScrollList list = Add<UIScrollList>(parent, name);
		list.scriptWithMethodToInvoke = target;
		list.methodToInvokeOnSelect = method;
		return list;
	}

	/// <summary>A sprite on a new child with blank frames (see Frames).</summary>
	public static PackedSprite Sprite(GameObject parent, string name, int frames, int anims = 1)
	{
		PackedSprite sprite = Add<PackedSprite>(parent, name);
		Frames(sprite, frames, anims);
		return sprite;
	}

	/// <summary>
	/// Gives a sprite anims animations of frames blank frames each; frame f of animation a shows the
	/// atlas rectangle (f, a, 1, 1), so the shown frame can be read back from the sprite's UVs.
	/// </summary>
	public static void Frames(PackedSprite sprite, int frames, int anims = 1)
	{
		sprite.animations = new UVAnimation[anims];
		for (int a = 0; a < anims; ++a)
		{
			sprite.animations[a] = new UVAnimation();
			sprite.animations[a].name = "Anim" + a;
			sprite.animations[a].frames = new SPRITE_FRAME[frames];
			for (int f = 0; f < frames; ++f)
			{
				sprite.animations[a].frames[f] = new SPRITE_FRAME(new Rect(f, a, 1, 1));
			}
		}
	}

	/// <summary>
	/// As the GUI package's panel manager does at start: once the scene is built and awake (so every
	/// panel's scripts still get Start), all panels under the manager but the initial one go out.
	/// </summary>
	public static void StartPanels(UIPanelManager manager, UIPanel initial)
	{
		System.Action start = null;
		start = delegate
		{
			EngineHost.SceneBuilt -= start;
			foreach (UIPanelBase panel in manager.GetComponentsInChildren(typeof(UIPanelBase), true))
			{
				if (panel != initial)
				{
					panel.Dismiss();
				}
			}
			manager.BringIn(initial);
		};
		EngineHost.SceneBuilt += start;
	}

	/// <summary>
	/// Makes icon a tower icon: its script and the children TowerIconBase looks up, glow, button
	/// (wired to the icon's OnSelectButton), icon frames (lock, empty, then class + 2) and price.
	/// </summary>
	public static T TowerIcon<T>(GameObject icon) where T : TowerIconBase
	{
		T script = icon.AddComponent<T>();
		Sprite(icon, "Backglow", 2);
		Button(icon, "Button", script, "OnSelectButton");
		Sprite(icon, "Icon", 36);
		Text(icon, "Pricetag");
		return script;
	}

	/// <summary>A list item prefab, to which the caller adds the children its list looks up.</summary>
	public static GameObject ListItem(string name)
	{
		GameObject item = Prefab(name);
		item.AddComponent<UIListItem>();
		return item;
	}

	/// <summary>The almanac menu's buttons, wired to the same handlers on either menu manager.</summary>
	public static void AlmanacButtons(GameObject panel, MonoBehaviour menu)
	{
		Button(panel, "BtnAlienAlmanac", menu, "OnSelectAlienAlmanac");
		Button(panel, "BtnTowerAlmanac", menu, "OnSelectTowerAlmanac");
		Button(panel, "BtnArmory", menu, "OnSelectArmoryBtn");
	}

	/// <summary>The weapon classes built (and displayed) from one mesh, TowerMesh; the others have a turret.</summary>
	public static bool IsOneMeshTower(TowerClass towerClass)
	{
		return towerClass == TowerClass.Weapon_05 || towerClass == TowerClass.Weapon_07 ||
			towerClass == TowerClass.Weapon_09 || towerClass == TowerClass.Weapon_19;
	}

	/// <summary>A child with a MeshFilter whose blank mesh has a quad's UV array.</summary>
	public static MeshFilter MeshChild(GameObject parent, string name)
	{
		MeshFilter filter = Add<MeshFilter>(parent, name);
		Mesh mesh = new Mesh();
		mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		filter.mesh = mesh;
		return filter;
	}
}
