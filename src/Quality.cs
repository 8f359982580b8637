//品质 (B 最低, S 最高)
public enum Quality
{
	B = 1,
	A = 2,
	S = 3,
}
