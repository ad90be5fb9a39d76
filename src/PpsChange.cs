/*
 * On start, turns three effects of this object's post-processing profile on or off to match the
 * quality settings.
 */
using UnityEngine;
using UnityEngine.PostProcessing;


public class PpsChange : MonoBehaviour
{
	private PostProcessingProfile pps;


    // Use this for initialization
    void Start () {
		PostProcessingBehaviour ppb = this.GetComponent<PostProcessingBehaviour>();
		this.pps = ppb.profile;
		
        pps.ambientOcclusion.enabled = QualitySetting.Instance.IsSsao;
        pps.vignette.enabled         = QualitySetting.Instance.IsVignette;
        pps.depthOfField.enabled     = QualitySetting.Instance.IsDOF;
    }
}
