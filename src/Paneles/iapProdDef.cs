// definicion de un producto de la tienda, editada en el Inspector (PnlCtrlAdv.iapDefs); ningun script lee sus campos
[System.Serializable]
public class iapProdDef {
}
