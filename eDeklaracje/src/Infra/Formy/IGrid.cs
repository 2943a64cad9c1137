/*
 * Declares what a grid offers its users: showing and hiding its filter, finding or moving to rows,
 * and exporting to Excel or Word.
 */
using C1.Win.C1FlexGrid;
using System.Windows.Forms;
using C1.Win.C1FlexGrid.Util;

namespace Infra.Formy
{
    public interface IGrid
    {
        void ShowFilter();
        void HideFilter();
        void _UstawNaWierszu(params string[] kolumnaWartosc);
        int _SzukajWiersza(params string[] kolumnaWartosc);
        void _UstawNaWierszu(int wiersz, bool uwzgledniajWierszeStale);
        string Excel();
        string Word();
        bool TestWord();                
        bool FilterStatus();
    }
}
