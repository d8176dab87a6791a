/*
 * Declares a COSEM service that loads command groups from a file, builds, sends, receives and
 * processes SML requests and responses through an SMLCosemContext, and checks field values against
 * validation rules.
 */
#region Using Directives

using Ralvenor.Fennedor.Drivers.SML.Cosem.Models;
using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using System.Threading.Tasks;

#endregion

namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Interfaces
{
    public interface ISMLCosemService
    {
        CosemCommandGroupList GetCosemCmdListFile( string filePathName );

        SMLFile ProcessCosemRequest( SMLCosemContext context );

        Task<SMLFile> ProcessCosemRequestAsync( SMLCosemContext context );

        SMLFile CreateClientRequest( SMLCosemContext context );

        int TransmitClientRequest( SMLCosemContext context );

        Task<int> TransmitClientRequestAsync( SMLCosemContext context );

        SMLFile ProcessCosemResponse( SMLCosemContext context );

        Task<SMLFile> ProcessCosemResponseAsync( SMLCosemContext context );

        SMLFile ReceiveClientResponse( SMLCosemContext context );

        Task<SMLFile> ReceiveClientResponseAsync( SMLCosemContext context );

        void CreateCosemResponse( SMLCosemContext context );

        /// <summary>
        /// Takes the validation kind, the SML type, the value text and a list of rules, and returns
        /// its result as a string.
        /// </summary>
        string Validate( FieldValidationTypes validationType, SMLTypes smlType, string value, CosemValidation[] validations );
    }
}
