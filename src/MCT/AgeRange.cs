/*
 * Three age brackets named by their bounds: 20–59, 60–69 and 70–79.
 */
namespace MCT
{
    public enum AgeRange
    {
        From20To59,
        From60To69,
        From70To79
    }
}
