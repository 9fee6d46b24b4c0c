/* Call menu of the VALTETIA browser add-in: show(html, zIndex) shows the menu markup beside the
   mouse, hide() hides it again. */
var galdeviaAddin556C73820153440BBDEDE2E56964B840 = {
    show: function (html, zIndex) {
        var menu = document.getElementById("galdeviaAddinMenu");
        if (!menu) {
            menu = document.createElement("div");
            menu.id = "galdeviaAddinMenu";
            menu.style.position = "absolute";
            menu.style.border = "1px solid #A0A0A0";
            menu.style.backgroundColor = "#FFFFFF";
            menu.onmouseleave = function () { galdeviaAddin556C73820153440BBDEDE2E56964B840.hide(); };
            document.body.appendChild(menu);
        }
        if (window.event) {
            menu.style.left = (window.event.clientX + document.documentElement.scrollLeft) + "px";
            menu.style.top = (window.event.clientY + document.documentElement.scrollTop) + "px";
        }
        menu.style.zIndex = zIndex;
        menu.innerHTML = html;
        menu.style.display = "block";
    },
    hide: function () {
        var menu = document.getElementById("galdeviaAddinMenu");
        if (menu) {
            menu.style.display = "none";
        }
    }
};
