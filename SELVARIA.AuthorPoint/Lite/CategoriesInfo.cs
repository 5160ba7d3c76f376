/*
 * Groups a category id with one subcategory's name and id.
 */
namespace SELVARIA.AuthorPoint.Lite
{
    internal struct CategoriesInfo
    {
        public int categoryId;
        public string subCategoryName;
        public int subCategoryID;
    }
}
