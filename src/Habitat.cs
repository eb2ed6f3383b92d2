/*
 * Handles a habitat region that reacts to trigger notifications delivered by message. On entry it
 * reports itself to the parent HabitatsManager, fires an optional enter message, snapshots the
 * current fog, skybox and volcano tints, and starts a two-second blend that Update drives toward
 * this habitat's colors. On exit it fires an optional exit message and deactivates every cached
 * WorldEntity. Entities are gathered once in Awake, including inactive children, and start
 * deactivated. The entered/left flags keep repeated enter notifications from restarting the blend.
 */
using UnityEngine;

public class Habitat : MonoBehaviour
{
	public Color skyTint = new Color (0.502f,0.502f,0.502f);

	public Color volcanoTint = new Color (0,0,0, 1);
	public float viewDistance = 100;
	
	public bool hasAtmosfericFx1 = true;
	public bool hasAtmosfericFx2 = false;
	
	public bool DontChangeFarClipPlane = false;
	
	public string habitatName;
	public string habitatNameAlternate;	
	
	public GameObject deathTeleportTP;
	public string deathEvent;
	
	public string EnterEvent;
	public string ExitEvent;
	
	public HabitatAudio Audio;
	public Color fogColor;
	
	protected Color startFogColor;
	protected Color startTintColor;
	
	protected Color startVolcanoColor;
	protected Color startVolcanoShiftColor;
	
	/// <summary>
	/// Time the color blend began; -1 means no blend is running, and Update sets it back to -1 once
	/// two seconds have passed.
	/// </summary>
	protected float fogLerpStartTime = -1;
	
	protected HabitatsManager habitatsManager;
	
	public float fadeInMusicTime = 1;
	
	protected WorldEntity[]	worldEntities;
	
	/// <summary>
	/// Together with hasLeftHabitat, records whether an entry has already been handled; both start
	/// false so the first enter runs in full.
	/// </summary>
	protected bool hasEnteredHabitat = false;
	protected bool hasLeftHabitat = false;
	
	public static int GetBehaviourID()
	{
		return -117971128;
	}
	
	public void OnCheckEntitiesActivation()
	{
		for(int i=0;i<worldEntities.Length;i++)
		{
			bool bFromQuests = false;
			if(worldEntities[i] != null)
			{
				worldEntities[i].CheckActivation(bFromQuests);
			}
		}
	}

	public void OnCheckEntitiesActivation(WorldEntity exception)
	{		
		for(int i=0;i<worldEntities.Length;i++)
		{
			bool bFromQuests = false;
			if(worldEntities[i] != null && worldEntities[i] != exception)
			{
				worldEntities[i].CheckActivation(bFromQuests);
			}
		}
	}
	
	public void DeactivateAllEntities()
	{		
		for(int i=0;i<worldEntities.Length;i++)
		{
			if(worldEntities[i] != null)
			{
				worldEntities[i].Deactivate();
			}
		}
	}
	
	public void DeactivateAllEntities(WorldEntity exception)
	{		
		for(int i=0;i<worldEntities.Length;i++)
		{
			if(worldEntities[i] == null)
				continue;
			if(worldEntities[i] != exception)
			{
				worldEntities[i].Deactivate();
			}
		}
	}
	
	/// <summary>
	/// Refreshes the localized names first, then shows the chosen name in a location flyer; if the
	/// chosen name is empty, nothing is shown.
	/// </summary>
	void OnGateEntered(bool isAlternateName)
	{
		CheckHabitatName();
		
		if(isAlternateName)
		{
			if(habitatNameAlternate != string.Empty)
			{
				Manager<UIRoot>.Get().LaunchLocationFlyer(habitatNameAlternate, new Vector3(0, 2.1f, 0));
			}
		}
		else
		{
			if(habitatName != string.Empty)
			{
				Manager<UIRoot>.Get().LaunchLocationFlyer(habitatName, new Vector3(0, 2.1f, 0));
			}
		}
	}
	
	void OnNotifyTriggerEnter()
	{
		// Sent on every enter notification, before the repeat guard below, so the manager hears
		// about each one.
		habitatsManager.SendMessage("OnSetCurrentHabitat", this);
		
		// A second enter without an exit in between stops here, so the event, the color snapshot
		// and the activation checks run once per visit.
		if(hasEnteredHabitat && !hasLeftHabitat) 
			return;
		
		if (!string.IsNullOrEmpty(EnterEvent))
		{		
			this.gameObject.SendMessage(EnterEvent);
		}
		
		hasEnteredHabitat = true;
		hasLeftHabitat = false;
		
		startFogColor = RenderSettings.fogColor;
		startTintColor = RenderSettings.skybox.GetColor("_Tint");
		fogLerpStartTime = TimeManager.Instance.MasterSource.TotalTime;
		
		if(EposEffects.Instance != null)	
			startVolcanoColor = EposEffects.Instance.VolcanoMat.GetColor("_Tint");
			
		OnCheckEntitiesActivation();
	}
	
	void OnNotifyTriggerExit(bool subTrigger)
	{	
		Debug.Log ("**************on habitat trigger exit" + this.gameObject.name + "sub " + subTrigger);
		
		// Exits reported by sub-triggers leave the entered/left state and the entities untouched.
		if (subTrigger)
			return;
		
		if (!string.IsNullOrEmpty(ExitEvent))
		{			
			this.gameObject.SendMessage(ExitEvent);
		}
		
		hasLeftHabitat = true;
		
		hasEnteredHabitat = false;
		
		DeactivateAllEntities();
	}
	
	private void CheckHabitatName()
	{
		// A lookup result that begins with its own key is treated as untranslated, which keeps the
		// inspector value in place.
		string locName = LocalizationsManager.GetLocaleString("habitat_" + this.gameObject.name);	
		if(! locName.StartsWith("habitat_" + this.gameObject.name))
		{
			habitatName = locName;	
		}
		
		string locNameAlt = LocalizationsManager.GetLocaleString("habitat_" + this.gameObject.name + "_alternate");	
		if(! locNameAlt.StartsWith("habitat_" + this.gameObject.name))
		{
			habitatNameAlternate = locNameAlt;
		}
	}
	
	void Awake()
	{		
		// Requires a parent object that carries a HabitatsManager.
		habitatsManager = gameObject.transform.parent.gameObject.GetComponent<HabitatsManager>();
		
		// Cached once; the true argument includes inactive children, so entities deactivated
		// earlier are still tracked.
		worldEntities	= gameObject.transform.GetComponentsInChildren<WorldEntity>(true);
		
		
		for(int i=0;i<worldEntities.Length;i++)
		{
			if(worldEntities[i] != null)
			{
				worldEntities[i].Deactivate();
			}
		}
		
		CheckHabitatName();
	}
	
	void Start()
	{
	}
	
	void Update()
	{	
		if(fogLerpStartTime > 0)
		{
		    float currTime = TimeManager.Instance.MasterSource.TotalTime;
		    float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
		    const float kDuration = 2f;
		    
		    float sinceStart = currTime - fogLerpStartTime;
		    
		    // Color.Lerp clamps t to 0..1. For example, sinceStart 1 gives t 0.5, a halfway blend,
		    // and anything from 2 on holds the target colors.
		    float t = sinceStart / kDuration;
		    
		    RenderSettings.fogColor = Color.Lerp(startFogColor, fogColor, t);
		    Color newTintColor = Color.Lerp(startTintColor, skyTint, t);

			RenderSettings.skybox.SetColor("_Tint", newTintColor);
			
			if(EposEffects.Instance != null)
			{
				Color volcanoColor = Color.Lerp(startVolcanoColor, volcanoTint, t);
				
				EposEffects.Instance.VolcanoMat.SetColor("_Tint", volcanoColor);
				
				if(EposEffects.Instance.VolcanoShiftMat != null)
					EposEffects.Instance.VolcanoShiftMat.SetColor("_Tint", volcanoColor);
					
				if(EposEffects.Instance.VolcanoSmokeMat != null)
				{
					// The smoke material gets the same tint as the volcano, but with alpha set to
					// zero.
					volcanoColor.a = 0;
					EposEffects.Instance.VolcanoSmokeMat.SetColor("_Tint", volcanoColor);
					
				}
				
			}
			
			if(sinceStart >= kDuration)
			    fogLerpStartTime = -1;
		}					
	}
}
