/*
 * When the player enters this trigger, time slows almost to a stop and a sequence runs: outro
 * text, then credits, each waiting for a button release. A white fade and a music fade-out follow.
 * Then time and GUI flags are reset and the Game scene reloads with the platform selection flags
 * set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Outro : MonoBehaviour
{
	public CameraFollow playerCamera;
	public GameObject outroCanvas;
	public GameObject outroText;
	public GameObject creditsText;
	public AudioClip outroSound;
	public AudioClip creditsSound;
	public AudioClip whiteSound;

	public GameObject whiteFade;
	public Material whiteFadeMat;

	protected bool showingOutro;
		
	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.enabled && collision.CompareTag("Player"))
		{
			showingOutro = true;
			// Time is nearly but not quite stopped; the coroutines use realtime waits and unscaled
			// delta time, so they still advance.
			Time.timeScale = 0.00001f;
			GUIManager.Instance.blockGui = true;
			GUIManager.guiShown = true;

			StartCoroutine(ShowGameOutros());
		}
	}

	protected IEnumerator ShowGameOutros()
	{
		GameProgress.Instance.player.isDying = true; // make sure no attacking while outroing
		playerCamera.transform.position = new Vector3(0f, 1500f, 0f);
		outroCanvas.SetActive(true);
		outroText.SetActive(true);
		GetComponent<AudioSource>().PlayOneShot(outroSound);
		// A one-second delay before the release check, so a release in that first second cannot
		// skip the text.
		yield return new WaitForSecondsRealtime(1f);
		while (!Input.GetButtonUp("Submit") && !Input.GetButtonUp("Cancel") && !Input.GetButtonUp("Fire1"))
			yield return null;

		GetComponent<AudioSource>().PlayOneShot(creditsSound);
		outroText.SetActive(false);
		creditsText.SetActive(true);
		yield return new WaitForSecondsRealtime(1f);
		while (!Input.GetButtonUp("Submit") && !Input.GetButtonUp("Cancel") && !Input.GetButtonUp("Fire1"))
			yield return null;

		GUIManager.Instance.audioMixer.SetFloat("SfxPitch", 1f); // resetting for white sound
		GetComponent<AudioSource>().PlayOneShot(whiteSound);
		MusicManager.Instance.FadeOutMusic();
		whiteFade.SetActive(true);
		yield return StartCoroutine(FadeWhite());

		// Go to beginning of game and restart
		Time.timeScale = 1f;
		GUIManager.guiShown = false;
		PlatformSelection.showSelection = true;
		PlatformSelection.straightToSelection = true;
		SceneManager.LoadScene("Game");
	}

	protected IEnumerator FadeWhite()
	{
		float currentWhiteAlpha = 0f;
		while (currentWhiteAlpha < 1f)
		{
			// Alpha rises by 1 per unscaled second and is clamped, so the fade to white takes
			// about one second.
			currentWhiteAlpha = Mathf.Clamp(currentWhiteAlpha + Time.unscaledDeltaTime * 1f, 0f, 1f);

			whiteFadeMat.SetColor("_Color" , new Color(1f, 1f, 1f, currentWhiteAlpha));

			yield return null;
		}
	}
}
