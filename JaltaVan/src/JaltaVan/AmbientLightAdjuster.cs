using UnityEngine;

namespace JaltaVan
{
	[ExecuteInEditMode]
	public class AmbientLightAdjuster : MonoBehaviour 
	{
		public Color ambientLightColor = Color.red;

        // Update is called once per frame
        void Update () 
        {
			// Runs in edit mode too, and overrides any other ambient colour every frame while
			// enabled.
			RenderSettings.ambientLight = ambientLightColor;
		}
	}
}
