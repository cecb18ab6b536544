using UnityEngine;
using System.Collections;

/// <summary>
/// The journal on the desk. Its page turns toward the asked page at keysensi pages a second, so a
/// jump of several pages takes longer than a single turn.
/// </summary>
public class CustomMegaBook : MonoBehaviour {

	public float keysensi = 5f;
	public float page;

	/// <summary>
	/// Ends on the frame the asked page is reached.
	/// </summary>
	public IEnumerator FlipToPage(int pageNumber) {
		while (page != pageNumber) {
			page = Mathf.MoveTowards(page, pageNumber, keysensi * Time.deltaTime);
			yield return null;
		}
	}
}
