namespace NAND_Prog
{
    public class SRregister: Register
    {
        #region Full Status result operation
        /// <summary>
        /// Nullable, so a status can be true, false or unset.
        /// </summary>
        System.Nullable<bool> _bResult;
        string _strResult;
       
        public System.Nullable<bool> bResult
        {
            get
            {
                return _bResult;
            }
            set
            {
                _bResult = value;
            }
        }       

        public string strResult
        {
            get
            {
                return _strResult;
            }
            set
            {
                _strResult = value;
            }
        }
        #endregion

        // описание того как использовать этот регистр и выдавать сведения о результатах операции
        // фактически является интерпритацией содержимого. для этого надо сделать функцию обработчик
        // которая просматриваент прибывающие по ремд мемори данные и дает отчет
        // интересно то, что это действие может различаться в зависимости от чипа. например записать 
        // чтобы вычислить есть ли результат надо делать бутовое и. иными словами надо расширить функционал регистра
        // обработчиком

        public System.Func<Operation, SRregister, VerifyResult> Interpreted { get; set; }
        
        /// <summary>
        /// The handler receives this register, so it can read or fill bResult and strResult. With
        /// no handler set, the result is always VerifyResult.NoteUse.
        /// </summary>
        public VerifyResult OperationStatus(Operation operation)
        {           
            if (Interpreted!=null)
            {           
                return Interpreted(operation, this);
            }
            else
            {         
                return VerifyResult.NoteUse;
            }
        }
    }
}
