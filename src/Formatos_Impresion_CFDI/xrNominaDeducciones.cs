/*
 * Deductions report that reuses the perceptions layout with the Deduccion table.
 */
namespace OBMEDOR.CFDI.Formatos_Impresion_CFDI
{
    public class xrNominaDeducciones : xrNominaPercepciones
    {
        public xrNominaDeducciones() : base("DEDUCCIONES", "Deduccion")
        {
        }
    }
}
