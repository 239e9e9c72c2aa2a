/*
 * Plays a pop-up the first time an achievement is earned. Awake keeps one persistent instance
 * across scene loads. DoAchievement checks the user's stored flag, calls PlayAchievement on that
 * instance only if the flag is unset, and then stores it as set. PlayAchievement shows the
 * animated children, and Update hides them six seconds later.
 */
using UnityEngine;

public class AchievementsSingleton : MonoBehaviour {
	
	static AchievementsSingleton _instance;
	public AchievementsSingleton instance {
		get {
			return _instance;
		}
		set {
			_instance = value;
		}
	}
	
	public GameObject animationChildren;
	
	private bool displayingAchievement = false;
	private float displayTimer = 0;

	void Awake() {
		// The first object to wake becomes the instance, and any later copy destroys itself.
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		} else {
			// Set the _instance to this if it hasn't been set...
			instance = this;
		}
		
		// The object is moved to the scene root because DontDestroyOnLoad keeps root objects alive
		// across loads.
		transform.parent = null;
		DontDestroyOnLoad(gameObject);
	}
	
	public void PlayAchievement(int achievementID) {
		animationChildren.SetActiveRecursively(true);
		PackedSprite sprite = animationChildren.GetComponent<PackedSprite>();
		sprite.PlayAnim(achievementID);
		sprite.UpdateUVs();
		animation.Play("achievements_show");
		displayTimer = 0;
		displayingAchievement = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(!displayingAchievement) return;

		displayTimer += Time.deltaTime;
		if(displayTimer > 6f) {
			animationChildren.SetActiveRecursively(false);
			displayingAchievement = false;
		}
	}
	
	
	public static void DoAchievement(int id) {
		// This reads _instance directly, so Awake must already have run. The flag is written on
		// every call, so a repeated id shows nothing.
		bool achievement = SetupGameComponents.GetCurrentUserAchievement(id);
		if(!achievement) {
			_instance.PlayAchievement(id);
		}
		
		SetupGameComponents.SetCurrentUserAchievement(id, true);
	}
}
