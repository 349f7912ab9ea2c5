public interface IFire
{
}
