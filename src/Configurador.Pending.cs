using System;
using System.Windows.Forms;

namespace ConfigCentral
{
    // TEMPORARY: empty handlers wired by the designer; each area removes its lines as it implements them.
    public partial class Configurador
    {
    }
}
