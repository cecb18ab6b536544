/*
 * Shows this mission's star rating from the "Mission<index>Rating" preference, and on click asks
 * the level select scene to flip to this mission's page.
 */
using UnityEngine;

public class TableOfContentsEntry : MonoBehaviour {
    public int myIndex;
    public GameObject[] earnedStarsArray;

    public LevelSelectScene sceneController;

    int myMissionRating;

    void OnEnable () {
        myMissionRating = PlayerPrefs.GetInt ("Mission" + myIndex + "Rating", 0);

        foreach (GameObject g in earnedStarsArray) {
            // Every star is shrunk to near zero, then only the one matching the rating is
            // restored. E.g. rating 2 restores element 1, and rating 0 restores none.
            g.transform.localScale = Vector3.one * 0.001f;
        }

        if (myMissionRating > 0) {//1,2,3
            earnedStarsArray [myMissionRating - 1].transform.localScale = Vector3.one;
        }
    }

	
    void OnClick () {
        sceneController.StartCoroutine (sceneController.FlipToPage (LevelSelectScene.JournalState.MissionPage, myIndex));
    }

}
