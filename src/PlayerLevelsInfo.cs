/// <summary>
/// Growth settings for XP and gold per level; per the comments, a zero in the Z and ExpA fields
/// turns that term off.
/// </summary>
[System.Serializable]
public class PlayerLevelsInfo
{
	//повышение за уровень
	public int levelAMod = 100; //постоянная часть *
	public int levelBMod = 500; //общий коэффициент *
	public int levelCMod; //коэффициент от уровня
	public int levelZMod; //номер уровня, где будет расти = 0 чтобы не вычислялось *
	public int levelPow = 2; //общий коэффициент прогрессии *

	//expirience per level
	public int levelExpA; //шаг на уровень при линейном росте от уровня = 0 чтобы не вычислялось *

	public int goldAMod = 10; //постоянная часть *
	public int goldBMod = 50; //общий коэффициент *
	public int goldCMod; //коэффициент от уровня
	public int goldZMod; //номер уровня, где будет расти = 0 чтобы не вычислялось *
	public int goldPow = 2; //общий коэффициент прогрессии *
}
