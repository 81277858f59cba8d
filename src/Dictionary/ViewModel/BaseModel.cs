/*
 * Lazily creates one shared BaseModel on the first read of Instance, and likewise creates its
 * ImportModule on the first read of ImportCatalog, returning the same objects afterwards.
 */
namespace WintoolNET209.Dictionary.ViewModel
{
    public class BaseModel
    {
       private static BaseModel _instance;

       public static BaseModel Instance
       {
           get { return _instance ?? (_instance = new BaseModel()); }
       }

       private ImportModule _importCatalog;

       public ImportModule ImportCatalog
       {
           get
           {         
               _importCatalog = _importCatalog ?? new ImportModule();
               return _importCatalog;
           }
       }
    }
}
