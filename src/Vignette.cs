/*
 * Passes each rendered camera frame through a material built from the effects' vignette shader,
 * with a mapped intensity, and copies the frame unchanged when the shader or image effects are
 * unavailable. CheckResources checks support and builds or reuses the material in Start and again
 * before every frame. Any failure goes through NotSupported, which clears _isSupported and
 * disables the component.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class Vignette : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Mapped to the shader value at the _Intensity assignment below.
    /// </summary>
    [Range(0f, 0.01f)]
    public float Intensity = 0.001f;

    private Material _vignetteMaterial = null;
    private bool _supportDX11 = false;
    private bool _isSupported = true;
    private bool _supportHDRTextures = true;

    #endregion

    #region Private Methods

    /// <summary>
    /// Reuses the given material while it still uses this supported shader, and otherwise builds a
    /// new one. A missing shader disables the component and an unsupported one calls NotSupported,
    /// and both return null.
    /// </summary>
    private Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
    {
        if (!s)
        {
            Debug.Log("Missing shader in " + ToString());
            enabled = false;
            return null;
        }

        if (s.isSupported && m2Create && m2Create.shader == s)
        {
            return m2Create;
        }

        if (!s.isSupported)
        {
            NotSupported();
            Debug.Log("The shader " + s.ToString() + " on effect " + ToString() + " is not supported on this platform!");
            return null;
        }
        else
        {
            // DontSave materials are kept out of scene saving and not unloaded automatically,
            // which is why OnDestroy destroys the created material.
            m2Create = new Material(s)
            {
                hideFlags = HideFlags.DontSave
            };
            return m2Create;
        }
    }

    private Material CreateMaterial(Shader s, Material m2Create)
    {
        if (!s)
        {
            Debug.Log("Missing shader in " + ToString());
            return null;
        }

        if (m2Create && (m2Create.shader == s) && (s.isSupported))
        {
            return m2Create;
        }

        if (!s.isSupported)
        {
            return null;
        }

        m2Create = new Material(s)
        {
            hideFlags = HideFlags.DontSave
        };
        return m2Create;
    }

    private void OnEnable()
    {
        // Re-enabling clears the failed flag so the next check runs afresh.
        _isSupported = true;
    }

    private void OnDestroy()
    {
        RemoveCreatedMaterials();
    }

    private void RemoveCreatedMaterials()
    {
        Destroy(_vignetteMaterial);
    }

    private bool CheckSupport()
    {
        return CheckSupport(false);
    }

    private void Start()
    {
        CheckResources();
    }

    private bool CheckSupport(bool needDepth)
    {
        _isSupported = true;
        _supportHDRTextures = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf);
        // This flag requires shader level 50 or higher and compute shader support.
        _supportDX11 = SystemInfo.graphicsShaderLevel >= 50 && SystemInfo.supportsComputeShaders;

        if (!SystemInfo.supportsImageEffects)
        {
            NotSupported();
            return false;
        }

        if (needDepth && !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth))
        {
            NotSupported();
            return false;
        }

        if (needDepth)
        {
            // Asking for depth makes the camera render a depth texture the shader can sample.
            GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;
        }

        return true;
    }

    private bool CheckSupport(bool needDepth, bool needHdr)
    {
        if (!CheckSupport(needDepth))
        {
            return false;
        }

        if (needHdr && !_supportHDRTextures)
        {
            NotSupported();
            return false;
        }

        return true;
    }

    private bool CheckResources()
    {
        // The return value is not used here; failure still reaches _isSupported through
        // NotSupported.
        CheckSupport(false);

        _vignetteMaterial = CheckShaderAndCreateMaterial(ScriptableObjectsManager.Effects.VignetteShader, _vignetteMaterial);

        if (!_isSupported)
        {
            ReportAutoDisable();
        }

        return _isSupported;
    }

    public bool Dx11Support()
    {
        return _supportDX11;
    }

    protected void ReportAutoDisable()
    {
        Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
    }

    private bool CheckShader(Shader s)
    {
        Debug.Log("The shader " + s.ToString() + " on effect " + ToString() + " is not part of the Unity 3.2+ effects suite anymore. For best performance and quality, please ensure you are using the latest Standard Assets Image Effects (Pro only) package.");

        if (!s.isSupported)
        {
            NotSupported();
            return false;
        }
        else
        {
            return false;
        }
    }

    protected void NotSupported()
    {
        // Disabling the component also stops Unity from calling OnRenderImage.
        enabled = false;
        _isSupported = false;
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Checked every frame; on failure the frame is copied unchanged, so the camera still
        // produces an image.
        if (!CheckResources())
        {
            Graphics.Blit(source, destination);
            return;
        }
        
        int rtW = source.width;
        int rtH = source.height;
        // The temporary texture matches the source size and format and has no depth buffer.
        RenderTexture tmpRT = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);

        // 1/(1 - i) - 1 equals i/(1 - i): 0.001 gives about 0.001001 and 0.01 gives about 0.0101.
        _vignetteMaterial.SetFloat("_Intensity", 1f / (1f - Intensity) - 1f);

        // Shader pass 0 writes into the temporary texture, which is then copied to the
        // destination.
        Graphics.Blit(source, tmpRT, _vignetteMaterial, 0);
        Graphics.Blit(tmpRT, destination);

        // Releasing the temporary texture returns it to Unity's pool for reuse on the next frame.
        RenderTexture.ReleaseTemporary(tmpRT);
    }

    #endregion
}
