public partial class naveCtrlr {

	// valores de Dp (dbGlob.cs), devueltos por DpaInput()
	public enum EDpControlsDef { esc = Dp.ESC, left = Dp.LF, right = Dp.RI, up = Dp.UP, down = Dp.DN, a = Dp.RET, nada = Dp.NONE }
}
