/*
 * Fades an enemy's material from its colour at Awake to dark grey once beginDeadShader is called,
 * one frame at a time in a coroutine that ends near the target colour.
 */
using UnityEngine;
using System.Collections;

public class EnemyDeadShader : MonoBehaviour {

	const float _shadeSpeed = 2f;
	Renderer _renderer;
	Color _originalColor;
	/// <summary>
	/// Target grey; the fade stops once the RGB distance to it is 0.1 or less, and alpha is not
	/// part of that check.
	/// </summary>
	Color _endColor = new Color(0.3f, 0.3f, 0.3f);


	public EnemyDeadShader ()
	{

	}


	void Awake()
	{
		this._renderer = GetComponent<Renderer>();
		// Captured before any fade starts, so beginDeadShader can always restore the starting
		// colour.
		this._originalColor = this._renderer.material.color;
	}


	public void beginDeadShader()
	{
		// The colour is reset and a running fade stopped first, so that calling this again begins
		// from the original colour.
		this._renderer.material.color = this._originalColor;
		// Stopping by name works only because the coroutine is also started by name.
		StopCoroutine("deadShaderCoroutine");
		StartCoroutine("deadShaderCoroutine");
	}


	IEnumerator deadShaderCoroutine()
	{
		Color actualColor = this._originalColor;
		Vector3 actualColorVector = new Vector3(actualColor.r, actualColor.g, actualColor.b);
		Vector3 endColorVector = new Vector3(this._endColor.r, this._endColor.g, this._endColor.b);

		WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

		while(Vector3.Distance(actualColorVector, endColorVector) > 0.1f)
		{
			// Each frame closes the fraction 2 × deltaTime of the remaining gap: at 60 fps that is
			// about 3.3%. The colour therefore approaches the grey without reaching it, and the
			// 0.1 threshold is what ends the loop.
			this._renderer.material.color = Color.Lerp(actualColor, this._endColor, EnemyDeadShader._shadeSpeed * Time.deltaTime);
			actualColor = this._renderer.material.color;
			actualColorVector.x = actualColor.r;
			actualColorVector.y = actualColor.g;
			actualColorVector.z = actualColor.b;
			yield return waitForEndOfFrame;
		}
	}
}
