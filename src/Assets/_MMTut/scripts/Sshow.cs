// show de un recuadro de la portada del tutorial: una historia (sStory) que arranca al mostrarse la portada
public class Sshow : sStory
{
}
