/*
 * Model for the human resources screen that adds no state or cleanup of its own.
 */
using BelmeZa.Core;

public class HumainRessourceModel : BaseModel
{
    protected override void Destroy()
    {
    }
}
