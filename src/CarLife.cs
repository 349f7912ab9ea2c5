/// <summary>
/// A car's health, on the car root beside GTAVehicleAdapter and the Rigidbody.
/// </summary>
public class CarLife : DestroyableObject
{
}
