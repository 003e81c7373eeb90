/// <summary>
/// Called by a menu page once it has finished hiding.
/// </summary>
public delegate void OnHideAnimationEnd();
