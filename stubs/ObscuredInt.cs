// A plain stand-in for the anti-cheat package's ObscuredInt: it holds the int as it is.
namespace CodeStage.AntiCheat.ObscuredTypes {

public struct ObscuredInt {
	int value;

	public static implicit operator ObscuredInt(int value) { return new ObscuredInt { value = value }; }
	public static implicit operator int(ObscuredInt o) { return o.value; }
}

}
