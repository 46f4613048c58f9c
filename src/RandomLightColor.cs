/*
 * Fades a light through an endless chain of random colors, each fade lasting secondsPerColor.
 */
using UnityEngine;

public class RandomLightColor : MonoBehaviour {
	public float secondsPerColor = 5.0f;
	private Color endColor;
	private Color startColor;

	private Light pointLight;
	private float currentTimeDuration = 0.0f;

	void Start() {
		pointLight = GetComponent<Light>();
		startColor = pointLight.color;
	}

	void Update () {
		if( currentTimeDuration <= secondsPerColor ) {
			// The blend factor runs from 0 to 1, so at 2.5 of 5 seconds the light sits halfway
			// between the two colors.
			pointLight.color = Color.Lerp(startColor, endColor, currentTimeDuration / secondsPerColor);

			currentTimeDuration += Time.deltaTime;
		}
		else {
			// Timer elapsed

			float randomRed = Random.Range(0.0f, 1.0f);
			float randomGreen = Random.Range(0.0f, 1.0f);
			float randomBlue = Random.Range(0.0f, 1.0f);
			

			// The new fade begins at the old target, so the colors never jump.
			startColor = endColor;
			endColor = new Color(randomRed, randomGreen, randomBlue, 255);
			currentTimeDuration = 0.0f;
		}
	}
}
