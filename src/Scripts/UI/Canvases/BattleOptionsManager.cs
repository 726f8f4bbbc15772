using UnityEngine;

//Battle options of a versus match (chosen in BattleVariantsCanvas), kept from the menu into the game scenes
public class BattleOptionsManager : MonoBehaviour
{
	//Weapons in game: -1 all weapons, -2 no weapons, otherwise the only weapon (Item.ItemType index) that spawns
	[HideInInspector]
	public int WeaponInGameType;
	[HideInInspector]
	public bool BonusItemsAvailable;
	//Characters' life: up to 100 it is life, above 100 the rest is armor
	[HideInInspector]
	public float CharactersLife;
	//Time scale of the match
	[HideInInspector]
	public float GameSpeed;
	//Weapons are picked up on touch
	[HideInInspector]
	public bool FirstWeaponPickUp;

	//Weapons on the level at once
	public int GlobalWeaponsCount = 5;

	private static BattleOptionsManager _instance;

	public static BattleOptionsManager instance
	{
		get
		{
			// The getter needs an instance in the scene, or _instance.gameObject throws. The one
			// found is kept across scene loads.
			if (_instance == null)
			{
				_instance = FindObjectOfType<BattleOptionsManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	void Awake()
	{
		//The instance may already be this one, found by another script before this Awake
		if (_instance == null || _instance == this)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
			// Only the kept instance resets, so options chosen in the menu survive later scenes.
			ResetBattleOptionsManager();
		}
		else
		{
			if (this != _instance)
			{
				// A copy brought by a later scene is removed, and the first one stays.
				Destroy(gameObject);
			}
		}
	}

	//Default options, as the campaign plays them
	public void ResetBattleOptionsManager()
	{
		WeaponInGameType = -1;
		BonusItemsAvailable = true;
		CharactersLife = 100f;
		GameSpeed = 1f;
		FirstWeaponPickUp = false;
	}
}
