/// <summary>
/// Holds an initial operand followed by four operator and operand pairs; the struct does no
/// evaluation itself.
/// </summary>
public struct TFormulaData
{
	public ushort ID;
	public int Operand_0;
	public EOperator Operator_1;
	public int Operand_1;
	public EOperator Operator_2;
	public int Operand_2;
	public EOperator Operator_3;
	public int Operand_3;
	public EOperator Operator_4;
	public int Operand_4;
}
