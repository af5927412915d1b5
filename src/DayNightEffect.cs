using UnityEngine;

[DisallowMultipleComponent]
public class DayNightEffect : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Permet de choisir le nombre de secondes pour faire un cycle jour-nuit d'environ 24 heures
    /// </summary>
    [Range(1f, 20f)]
    public float NbSecondsForOneHour = 10f;

    /// <summary>
    /// Le material lié à l'effet du jour nuit du shader
    /// </summary>
    public Material DayNightMaterial = null;

    /// <summary>
    /// Le sens du défilement entre le jour et la nuit
    /// </summary>
    private bool _isGoingForward = false;

    /// <summary>
    /// Le temps en heures écoulé à partir du moment où on passe en jour
    /// </summary>
    private float _currentShaderHour = 0f;

    public float CurrentShaderHour => _currentShaderHour;

    #endregion

    #region Private Methods

    private void OnEnable()
    {
        // The hour and direction are restored from user data so the cycle resumes where it stopped
        // on the last disable.
        _currentShaderHour = UserDataManager.DayNightCurrentHour;
        _isGoingForward = UserDataManager.DayNightIsGoingForward;

        // We need to reset the material when we reactivate the effect
        DayNightMaterial.SetFloat("_PercentNight", 0f);
    }

    private void OnDisable()
    {
        UserDataManager.DayNightCurrentHour = _currentShaderHour;
        UserDataManager.DayNightIsGoingForward = _isGoingForward;

        // Avoid showing the effect when we disable it (between Accessibility Choice and Lobby)
        DayNightMaterial.SetFloat("_PercentNight", 0f);
    }

    /// <summary>
    /// La fonction va permettre de faire défiler le cycle jour-nuit en changeant
    /// la variable _PercentNight utilisée par le shader
    /// </summary>
    private void Update()
    {
        // Hours advanced this frame: with NbSecondsForOneHour at 10 and a 0.1 s frame, the hour
        // moves by 0.01.
        float deltaCurrentShaderHour = Time.deltaTime / NbSecondsForOneHour;
        if (_isGoingForward)
        {
            _currentShaderHour += deltaCurrentShaderHour;
        }
        else
        {
            _currentShaderHour -= deltaCurrentShaderHour;
        }

        // Notre valeur à envoyer au shader doit être comprise entre 0.0 et 1.0
        // Le temps utilisé est entre 0 et 24 (le nombre d'heure dans une journée),
        // il faut donc le diviser par 24 pour avoir le pourcentage
        float percentShader = _currentShaderHour / 24f;

        // Dividing by 24 maps the hour to 0..1, e.g. hour 6 gives 0.25 night.
        DayNightMaterial.SetFloat("_PercentNight", percentShader);

        // Quand on arrive à 24 ou 0 selon le sens du défilement,
        // on inverse le sens
        if (_currentShaderHour >= 24f || _currentShaderHour <= 0f)
        {
            _isGoingForward = !_isGoingForward;
        }
    }

    #endregion
}
