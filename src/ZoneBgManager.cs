using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the background of the current zone behind the ground, one prefab per zone index.
/// </summary>
public class ZoneBgManager : MonoBehaviour
{
    public static ZoneBgManager Instance { get; private set; }

    public List<GameObject> zoneBackgrounds;

    private GameObject _currentBackground;
    private Vector3 _startPosition;

    private void Awake()
    {
        Instance = this;
        _startPosition = transform.localPosition;
    }

    /// <summary>
    /// Replaces the last background with the one of the zone being played.
    /// </summary>
    public void CreateZoneBackground()
    {
        if (_currentBackground != null)
        {
            Destroy(_currentBackground);
        }

        int zoneIndex = Profile.GameState.Instance.CommonStates.GetCurrentZoneIndex();
        _currentBackground = Instantiate(zoneBackgrounds[zoneIndex], transform);
    }

    public void ResetZonePosition()
    {
        transform.localPosition = _startPosition;
    }
}
