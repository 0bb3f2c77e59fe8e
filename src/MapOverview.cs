/*
 * Shows the preview frame for one map id by switching between three child packed-sprite sheets.
 * Ids below 11 use MapSet1 counted from id 4, ids 11 to 17 use MapSet2 and higher ids use MapSet3,
 * each starting at its sheet's first frame.
 */
using UnityEngine;

public class MapOverview : MonoBehaviour
{
    PackedSprite m_MapSprite;

    public void SetFrameForMapId(int mapId)
    {
        GameObject mapObject;
        // Hides the sheet an earlier call showed, so only this map's preview is visible.
        if (m_MapSprite != null)
            m_MapSprite.gameObject.active = false;
        if (mapId < 11)
        {
            mapObject = transform.FindChild("MapSet1").gameObject;
            m_MapSprite = mapObject.GetComponent<PackedSprite>();
            mapObject.active = true;

            m_MapSprite.SetUVs(m_MapSprite.animations[0].GetFrame(mapId - 4).uvs);
        }
        else if (mapId < 18)
        {
            mapObject = transform.FindChild("MapSet2").gameObject;
            m_MapSprite = mapObject.GetComponent<PackedSprite>();
            mapObject.active = true;

            // For example, id 13 shows MapSet2 frame 2; each branch stores the sheet so the next
            // call can hide it.
            m_MapSprite.SetUVs(m_MapSprite.animations[0].GetFrame(mapId - 11).uvs);
        }
        else
        {
            mapObject = transform.FindChild("MapSet3").gameObject;
            m_MapSprite = mapObject.GetComponent<PackedSprite>();
            mapObject.active = true;

            m_MapSprite.SetUVs(m_MapSprite.animations[0].GetFrame(mapId - 18).uvs);
        }
    }

}
