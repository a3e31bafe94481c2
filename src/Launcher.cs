/// <summary>
/// A rocket launcher: each time it is fired it launches a salvo of launches rockets, then waits
/// until it is fired anew, with the data's launches again.
/// </summary>
public class Launcher : Weapon
{
    public int launches;
    int _launched;

    void Start()
    {
        launches += ((LauncherData)data).launches;
    }

    protected override void Update()
    {
        if (!IsShooting() && _launched > 0)
        {
            _launched = 0;
            launches = ((LauncherData)data).launches;
        }
        base.Update();
    }

    protected override void Shoot()
    {
        if (_launched < launches)
        {
            _launched++;
            base.Shoot();
        }
    }
}
