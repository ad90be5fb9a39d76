// Stand-in for the engine's post-processing stack, which these machines lack: only the members that
// PpsChange calls.
namespace UnityEngine.PostProcessing {
  public class PostProcessingModel {
    public bool enabled = true;
  }

  public class PostProcessingProfile {
    public PostProcessingModel ambientOcclusion = new PostProcessingModel();
    public PostProcessingModel vignette = new PostProcessingModel();
    public PostProcessingModel depthOfField = new PostProcessingModel();
  }

  public class PostProcessingBehaviour : MonoBehaviour {
    public PostProcessingProfile profile;
  }
}
