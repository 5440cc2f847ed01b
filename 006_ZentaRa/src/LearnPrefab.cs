/*
 * Spawns a copy of a prefab under the parent of the introduction manager's transform and starts
 * its logic component, looked up by the given type name. It may overlap other tasks. Stop closes
 * the spawned copy or, if Execute has not run, calls ClosePrefab on the prefab asset's own
 * component.
 */
using UnityEngine;

public class LearnPrefab : LearnTask
{
    private GameObject prefab;
    private GameObject instancedPrefab;
    private string type;
    private LearnPrefabLogic prefabLogic;

	public LearnPrefab(GameObject _prefab, string _type)
	{
        action = LearnAction.Prefab;
        overlap = true;

        prefab = _prefab;
        type = _type;
        // Kept for Stop when no copy exists. It is null if the prefab has no LearnPrefabLogic
        // under that type name.
        prefabLogic = prefab.GetComponent(_type) as LearnPrefabLogic;
	}

    public override void Execute()
    {
        instancedPrefab = GameObject.Instantiate(prefab);
        instancedPrefab.transform.SetParent(LearningManagerRefs.introductionManager.transform.parent);
        LearnPrefabLogic logic = instancedPrefab.GetComponent(type) as LearnPrefabLogic;
        logic.Init();
    }

    public override void Stop()
    {
        if (instancedPrefab != null)
            (instancedPrefab.GetComponent(type) as LearnPrefabLogic).ClosePrefab();
        else
            prefabLogic.ClosePrefab();
    }
}
